// Stand-in for the engine's ScrollRect and RectMask2D: the scroll view keeps its viewport, its
// scrollbars and the scroll position set on it; the mask keeps the graphics it clips. Nothing
// scrolls or is clipped.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform viewport;
        public Scrollbar horizontalScrollbar;
        public Scrollbar verticalScrollbar;
        internal Vector2 scroll;

        public Vector2 normalizedPosition { get { return scroll; } set { scroll = value; } }
        public float horizontalNormalizedPosition { get { return scroll.x; } set { scroll.x = value; } }
        public float verticalNormalizedPosition { get { return scroll.y; } set { scroll.y = value; } }
    }

    public class RectMask2D : UIBehaviour
    {
        [System.NonSerialized] internal List<IClippable> clippables = new List<IClippable>();

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public void AddClippable(IClippable clippable)
        {
            if (clippable != null && !clippables.Contains(clippable)) clippables.Add(clippable);
        }

        public void RemoveClippable(IClippable clippable) { clippables.Remove(clippable); }
    }
}
