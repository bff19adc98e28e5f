/*
 * The record of one element: its icon.
 */
using System;
using UnityEngine;

[Serializable]
public class ElementAttrs
{
	public Element element;
	public Sprite sprite;
}
