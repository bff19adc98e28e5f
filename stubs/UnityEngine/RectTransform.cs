// Stand-in for the engine's RectTransform (every GameObject here has one, as UI objects do): a
// rectangle around the pivot, sized by sizeDelta plus the parent's size between the anchors, and
// placed at anchoredPosition from the anchors' reference point. Its world corners go through the
// transform's position, rotation and scale. No layout drives it.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        internal Vector2 anchorLo = new Vector2(0.5f, 0.5f), anchorHi = new Vector2(0.5f, 0.5f);
        internal Vector2 size = new Vector2(100, 100), pivotAt = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get { return size; } set { size = value; } }
        public Vector2 anchorMin { get { return anchorLo; } set { Vector2 p = anchoredPosition; anchorLo = value; anchoredPosition = p; } }
        public Vector2 anchorMax { get { return anchorHi; } set { Vector2 p = anchoredPosition; anchorHi = value; anchoredPosition = p; } }
        public Vector2 pivot { get { return pivotAt; } set { Vector2 p = anchoredPosition; pivotAt = value; anchoredPosition = p; } }

        public Rect rect
        {
            get
            {
                Vector2 s = Size();
                return new Rect(-pivotAt.x * s.x, -pivotAt.y * s.y, s.x, s.y);
            }
        }

        public Vector2 anchoredPosition
        {
            get { Vector2 a = AnchorPoint(); return new Vector2(localPos.x - a.x, localPos.y - a.y); }
            set { Vector2 a = AnchorPoint(); localPos = new Vector3(a.x + value.x, a.y + value.y, localPos.z); }
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements.");
                return;
            }
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.x, r.y, 0));
            fourCornersArray[1] = TransformPoint(new Vector3(r.x, r.y + r.height, 0));
            fourCornersArray[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0));
            fourCornersArray[3] = TransformPoint(new Vector3(r.x + r.width, r.y, 0));
        }

        Vector2 Size()
        {
            if (!(parentT is RectTransform p)) return size;
            Vector2 ps = p.Size();
            return new Vector2(size.x + ps.x * (anchorHi.x - anchorLo.x), size.y + ps.y * (anchorHi.y - anchorLo.y));
        }

        // Where the anchors put the pivot when anchoredPosition is zero, in the parent's space.
        Vector2 AnchorPoint()
        {
            if (!(parentT is RectTransform p)) return Vector2.zero;
            Rect pr = p.rect;
            float ax = anchorLo.x + (anchorHi.x - anchorLo.x) * pivotAt.x, ay = anchorLo.y + (anchorHi.y - anchorLo.y) * pivotAt.y;
            return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
        }
    }
}
