// Stand-in for the Unity engine (UnityEngine): Color (unclamped, approximate ==) and ColorUtility hex strings.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        /// <summary>
        /// Only white, black and red are defined here; Unity's Color also offers green, blue, clear
        /// and others.
        /// </summary>
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }

        public static bool operator ==(Color x, Color y)
        {
            float dr = x.r - y.r, dg = x.g - y.g, db = x.b - y.b, da = x.a - y.a;
            return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f;
        }

        public static bool operator !=(Color x, Color y) { return !(x == y); }

        public override bool Equals(object other) { return other is Color c && r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a); }
        public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }

        public override string ToString()
        {
            CultureInfo ci = CultureInfo.InvariantCulture;
            return "RGBA(" + r.ToString("F3", ci) + ", " + g.ToString("F3", ci) + ", " + b.ToString("F3", ci) + ", " + a.ToString("F3", ci) + ")";
        }
    }

    /// <summary>
    /// Color32 is internal in this stub, so only its own assembly can use it, whereas Unity's
    /// Color32 is public.
    /// </summary>
    [Serializable]
    internal struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static implicit operator Color32(Color c)
        {
            return new Color32(B(c.r), B(c.g), B(c.b), B(c.a));
        }

        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }

        static byte B(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }
    }

    public static class ColorUtility
    {
        public static string ToHtmlStringRGBA(Color color)
        {
            Color32 c = color;
            return c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2") + c.a.ToString("X2");
        }

        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 0f);
            if (string.IsNullOrEmpty(htmlString)) return false;
            string s = htmlString;
            if (s[0] != '#')
            {
                switch (s.ToLowerInvariant())
                {
                    case "red": s = "#FF0000"; break;
                    case "cyan": case "aqua": s = "#00FFFF"; break;
                    case "blue": s = "#0000FF"; break;
                    case "darkblue": s = "#0000A0"; break;
                    case "lightblue": s = "#ADD8E6"; break;
                    case "purple": s = "#800080"; break;
                    case "yellow": s = "#FFFF00"; break;
                    case "lime": s = "#00FF00"; break;
                    case "fuchsia": case "magenta": s = "#FF00FF"; break;
                    case "white": s = "#FFFFFF"; break;
                    case "silver": s = "#C0C0C0"; break;
                    case "grey": case "gray": s = "#808080"; break;
                    case "black": s = "#000000"; break;
                    case "orange": s = "#FFA500"; break;
                    case "brown": s = "#A52A2A"; break;
                    case "maroon": s = "#800000"; break;
                    case "green": s = "#008000"; break;
                    case "olive": s = "#808000"; break;
                    case "navy": s = "#000080"; break;
                    case "teal": s = "#008080"; break;
                    default: return false;
                }
            }
            string hex = s.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
            {
                string full = "";
                foreach (char ch in hex) full += new string(ch, 2);
                hex = full;
            }
            if (hex.Length != 6 && hex.Length != 8) return false;
            uint v;
            if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v)) return false;
            if (hex.Length == 6) v = (v << 8) | 0xFF;
            color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            return true;
        }
    }
}
