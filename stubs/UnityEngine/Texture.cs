// Stand-in for the engine's textures and sprites: sizes and pixels are kept; nothing is drawn.
// A blank placeholder is opaque white.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int w, h;
        public int width { get { return w; } }
        public int height { get { return h; } }
    }

    public enum TextureFormat { RGB24 = 3 }

    public sealed class Texture2D : Texture
    {
        internal Color[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            w = width; h = height;
            pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
        }
    }

    public sealed class Sprite : Object
    {
        internal Texture2D tex;
        internal Rect area;
        internal Vector2 pivotPoint;
        internal float ppu = 100;

        public Texture2D texture { get { return tex; } }
        public Rect rect { get { return area; } }
        public Vector2 pivot { get { return pivotPoint; } }
        public float pixelsPerUnit { get { return ppu; } }

        internal static Sprite Blank(string name)
        {
            var tex = new Texture2D(100, 100, TextureFormat.RGB24, false);
            return new Sprite { name = name, tex = tex, area = new Rect(0, 0, 100, 100), pivotPoint = new Vector2(50, 50) };
        }
    }
}
