// Stand-in for the engine's textures and sprites: sizes and pixels are kept; nothing is drawn.
// A blank placeholder is opaque white. ReadPixels reads a blank screen (opaque black);
// EncodeToPNG writes a real PNG (RGB, as the RGB24 format) of the pixels. UnityException is the
// engine's own exception type.
using System;
using System.IO;
using System.IO.Compression;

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

        /// <summary>
        /// The format and mipChain arguments are ignored here, so pixels are kept as Color values
        /// with no mip levels, unlike Unity, which builds mip levels when mipChain is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            w = width; h = height;
            pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
        }

        // Rows run from the bottom; coordinates outside repeat, as the default wrap mode does.
        public Color GetPixel(int x, int y)
        {
            x %= w; y %= h;
            return pixels[(y < 0 ? y + h : y) * w + (x < 0 ? x + w : x)];
        }

        /// <summary>
        /// Apply does nothing here, while in Unity it uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int tx = destX + x, ty = destY + y;
                    if (tx >= 0 && tx < w && ty >= 0 && ty < h) pixels[ty * w + tx] = Color.black;
                }
        }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = h - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++)
                {
                    Color32 c = pixels[y * w + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b);
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            Big(header, 0, w); Big(header, 4, h);
            header[8] = 8; header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Big(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] b = new byte[12 + data.Length];
            Big(b, 0, data.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
            Array.Copy(data, 0, b, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            Big(b, 8 + data.Length, (int)~crc);
            s.Write(b, 0, b.Length);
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

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}
