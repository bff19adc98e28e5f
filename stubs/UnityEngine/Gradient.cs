// Stand-in for the engine's Gradient (colour and alpha keys blended linearly; a new one is opaque
// white) and ColorUtility.TryParseHtmlString ("#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" and the
// engine's colour names).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Evaluate handles colour and alpha separately: it steps to the pair of neighbouring keys
    /// around the time (the setters keep each array sorted by time) and blends that pair linearly.
    /// Past the last key it returns that key's value, and an empty key array gives white or alpha
    /// 1. TryParseHtmlString turns a name or any short hex form into one RRGGBBAA value, which Rgba
    /// splits into bytes.
    /// </summary>
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        GradientColorKey[] colors = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        GradientAlphaKey[] alphas = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])colors.Clone(); }
            set { colors = value.OrderBy(k => k.time).ToArray(); }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])alphas.Clone(); }
            set { alphas = value.OrderBy(k => k.time).ToArray(); }
        }

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            float a = 1;
            int n = colors.Length;
            if (n > 0)
            {
                int i = 0;
                while (i < n - 1 && colors[i + 1].time < time) i++;
                GradientColorKey k0 = colors[i], k1 = colors[Math.Min(i + 1, n - 1)];
                c = Color.Lerp(k0.color, k1.color, k1.time > k0.time ? (time - k0.time) / (k1.time - k0.time) : 0);
            }
            n = alphas.Length;
            if (n > 0)
            {
                int i = 0;
                while (i < n - 1 && alphas[i + 1].time < time) i++;
                GradientAlphaKey k0 = alphas[i], k1 = alphas[Math.Min(i + 1, n - 1)];
                a = Mathf.Lerp(k0.alpha, k1.alpha, k1.time > k0.time ? (time - k0.time) / (k1.time - k0.time) : 0);
            }
            return new Color(c.r, c.g, c.b, a);
        }
    }

    public static class ColorUtility
    {
        static readonly Dictionary<string, uint> named = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase)
        {
            { "red", 0xFF0000 }, { "cyan", 0x00FFFF }, { "blue", 0x0000FF }, { "darkblue", 0x0000A0 },
            { "lightblue", 0xADD8E6 }, { "purple", 0x800080 }, { "yellow", 0xFFFF00 }, { "lime", 0x00FF00 },
            { "fuchsia", 0xFF00FF }, { "white", 0xFFFFFF }, { "silver", 0xC0C0C0 }, { "grey", 0x808080 },
            { "black", 0x000000 }, { "orange", 0xFFA500 }, { "brown", 0xA52A2A }, { "maroon", 0x800000 },
            { "green", 0x008000 }, { "olive", 0x808000 }, { "navy", 0x000080 }, { "teal", 0x008080 },
            { "aqua", 0x00FFFF }, { "magenta", 0xFF00FF },
        };

        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default(Color);
            if (string.IsNullOrEmpty(htmlString)) return false;
            uint v;
            if (htmlString[0] != '#')
            {
                if (!named.TryGetValue(htmlString, out v)) return false;
                color = Rgba((v << 8) | 0xFF);
                return true;
            }
            string hex = htmlString.Substring(1);
            if (!uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out v)) return false;
            switch (hex.Length)
            {
                case 3: v = Twice(v << 4 | 0xF, 4); break;
                case 4: v = Twice(v, 4); break;
                case 6: v = (v << 8) | 0xFF; break;
                case 8: break;
                default: return false;
            }
            color = Rgba(v);
            return true;
        }

        // Doubles each of the n hex digits of v ("F80F" becomes "FF8800FF").
        static uint Twice(uint v, int n)
        {
            uint r = 0;
            for (int i = n - 1; i >= 0; i--) { uint d = (v >> (4 * i)) & 0xF; r = (r << 8) | (d << 4) | d; }
            return r;
        }

        static Color Rgba(uint v) { return new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v); }
    }
}
