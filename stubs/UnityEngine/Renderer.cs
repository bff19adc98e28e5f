// Stand-in for the engine's renderers, materials and bounds: Renderer, SpriteRenderer and
// MeshRenderer keep their values and draw nothing; a sprite renderer's bounds come from its
// sprite (rect size / pixelsPerUnit around the pivot) through its transform, other renderers'
// are a point at their position. Material keeps the values set on it (read back with its internal
// getters). SortingLayer ids are stable per name ("Default" is 0; every name counts as a layer).
// Bounds does the real math.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds
    {
        Vector3 c, e;

        public Bounds(Vector3 center, Vector3 size) { c = center; e = size * 0.5f; }

        public Vector3 center { get { return c; } set { c = value; } }
        public Vector3 extents { get { return e; } }
        public Vector3 size { get { return e * 2; } }
        public Vector3 min { get { return c - e; } }
        public Vector3 max { get { return c + e; } }

        void SetMinMax(Vector3 lo, Vector3 hi) { e = (hi - lo) * 0.5f; c = lo + e; }

        public bool Contains(Vector3 p)
        {
            Vector3 lo = min, hi = max;
            return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
        }

        public void Encapsulate(Vector3 point) { SetMinMax(Min(min, point), Max(max, point)); }

        public void Encapsulate(Bounds bounds) { SetMinMax(Min(min, bounds.min), Max(max, bounds.max)); }

        public void Expand(float amount) { e += new Vector3(amount, amount, amount) * 0.5f; }

        public void Expand(Vector3 amount) { e += amount * 0.5f; }

        static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
        static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }

        public override string ToString() { return "Center: " + c + ", Extents: " + e; }
    }

    public class Renderer : Component
    {
        internal bool shown = true;
        internal Material mat;
        internal int layerID;
        internal string layerName = "Default";
        internal int order;

        public bool enabled { get { return shown; } set { shown = value; } }
        public int sortingOrder { get { return order; } set { order = value; } }
        public int sortingLayerID { set { layerID = value; layerName = SortingLayer.IDToName(value); } }
        public string sortingLayerName { set { layerName = value; layerID = SortingLayer.NameToID(value); } }

        [System.NonSerialized] internal bool own;

        // The renderer's own material: the first read copies the shared one (or makes a default),
        // so that changing it changes this renderer only, as in the engine.
        public Material material
        {
            get
            {
                if (!own) mat = mat == null ? new Material(Shader.Find("Sprites/Default")) : new Material(mat);
                own = true;
                return mat;
            }
            set { mat = value; own = true; }
        }

        public Bounds bounds { get { return Measure(); } }

        /// <summary>
        /// Every renderer but a sprite renderer measures as a zero-size box at its position here,
        /// while in Unity a MeshRenderer's bounds cover its mesh.
        /// </summary>
        internal virtual Bounds Measure() { return new Bounds(transform.position, Vector3.zero); }
    }

    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

    public sealed class SpriteRenderer : Renderer
    {
        internal Color tint = Color.white;
        internal Sprite image;
        internal SpriteMaskInteraction masking;
        internal bool flipped;

        public Color color { get { return tint; } set { tint = value; } }
        public Sprite sprite { get { return image; } set { image = value; } }
        public SpriteMaskInteraction maskInteraction { set { masking = value; } }
        public bool flipX { set { flipped = value; } }

        internal override Bounds Measure()
        {
            if (image == null) return base.Measure();
            float ppu = image.pixelsPerUnit;
            Vector2 size = image.rect.size, pivot = image.pivot;
            float x0 = -pivot.x / ppu, x1 = (size.x - pivot.x) / ppu, y0 = -pivot.y / ppu, y1 = (size.y - pivot.y) / ppu;
            if (flipped) { float t = x0; x0 = -x1; x1 = -t; }
            var b = new Bounds(transform.TransformPoint(new Vector3(x0, y0, 0)), Vector3.zero);
            b.Encapsulate(transform.TransformPoint(new Vector3(x1, y0, 0)));
            b.Encapsulate(transform.TransformPoint(new Vector3(x0, y1, 0)));
            b.Encapsulate(transform.TransformPoint(new Vector3(x1, y1, 0)));
            return b;
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public struct SortingLayer
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string> { { 0, "Default" } };

        public static int NameToID(string name)
        {
            if (string.IsNullOrEmpty(name) || name == "Default") return 0;
            uint h = 2166136261;
            foreach (char ch in name) { h ^= ch; h *= 16777619; }
            int id = (int)(h & 0x7fffffff) | 1;
            names[id] = name;
            return id;
        }

        internal static string IDToName(int id) { return names.TryGetValue(id, out string n) ? n : ""; }
    }

    public class Material : Object
    {
        internal Shader shader;
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        // The blank material a scene's unset reference gets (Host.Add's placeholder).
        Material() { }
        public Material(Shader shader) { this.shader = shader; }

        internal Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var p in source.values) values[p.Key] = p.Value;
            foreach (var p in source.offsets) offsets[p.Key] = p.Value;
        }

        public void SetColor(string name, Color value) { values[name] = value; }
        public void SetFloat(string name, float value) { values[name] = value; }
        public void SetTexture(string name, Texture value) { values[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }

        internal Color GetColor(string name) { return values.TryGetValue(name, out object v) && v is Color c ? c : default(Color); }
        internal float GetFloat(string name) { return values.TryGetValue(name, out object v) && v is float f ? f : 0; }
        internal Texture GetTexture(string name) { return values.TryGetValue(name, out object v) ? v as Texture : null; }
    }

    public enum RenderTextureFormat { ARGB32 = 0 }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Depth and format are ignored here, while Unity gives the texture a depth buffer of that
        /// many bits and uses the format.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { w = width; h = height; }
    }
}
