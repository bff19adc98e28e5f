// Stand-in for the engine's Rect: position, size and the point test.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        public float x, y;
        float w, h;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; w = width; h = height; }

        public float width { get { return w; } set { w = value; } }
        public float height { get { return h; } set { h = value; } }
        public Vector2 size { get { return new Vector2(w, h); } }

        public Vector2 center
        {
            get { return new Vector2(x + w / 2f, y + h / 2f); }
            set { x = value.x - w / 2f; y = value.y - h / 2f; }
        }

        /// <summary>
        /// A rect with a negative width or height still contains points here, which Unity's
        /// Contains does only when allowInverse is true.
        /// </summary>
        public bool Contains(Vector3 p)
        {
            float x0 = Math.Min(x, x + w), x1 = Math.Max(x, x + w), y0 = Math.Min(y, y + h), y1 = Math.Max(y, y + h);
            return p.x >= x0 && p.x < x1 && p.y >= y0 && p.y < y1;
        }
    }
}
