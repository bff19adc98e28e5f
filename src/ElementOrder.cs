/*
 * One row of the element weakness cycle: strong beats weak.
 */
using System;

[Serializable]
public class ElementOrder
{
	public Element strong;
	public Element weak;
}
