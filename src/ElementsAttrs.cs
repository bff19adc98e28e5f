/*
 * Maps each element to its attribute record and to the element it beats. Both maps are built
 * lazily from inspector arrays and reached through one scene instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class ElementsAttrs : MonoBehaviour
{
	public static ElementsAttrs instance;
	public ElementOrder[] elementsOrder;
	[Space] public ElementAttrs[] elements;
	Dictionary<Element, Element> weak;
	Dictionary<Element, ElementAttrs> hash;

	public ElementAttrs get(Element e)
	{
		if (hash == null)
		{
			hash = new Dictionary<Element, ElementAttrs>();
			foreach (var e2 in elements)
				hash[e2.element] = e2;
		}

		// An element missing from elements makes this indexer throw.
		return hash[e];
	}

	public Element elementWeak(Element e)
	{
		if (weak == null)
		{
			weak = new Dictionary<Element, Element>();
			for (int i = 0; i < elementsOrder.Length; ++i)
				weak[elementsOrder[i].strong] = elementsOrder[i].weak;
		}

		if (!weak.ContainsKey(e)) return Element.None;
		return weak[e];
	}

	void Awake()
	{
		instance = this;
	}

	void Update() {}
}
