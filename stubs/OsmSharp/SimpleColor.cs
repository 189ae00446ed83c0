// Stand-in for OsmSharp's SimpleColor (an ARGB colour as one int) with the members this project calls.
using System.Globalization;

namespace OsmSharp
{
    public struct SimpleColor
    {
        /// <summary>The colour as 0xAARRGGBB.</summary>
        public int Value { get; set; }

        public static SimpleColor FromArgb(int a, int r, int g, int b)
        {
            return new SimpleColor { Value = (a << 24) | (r << 16) | (g << 8) | b };
        }

        public static SimpleColor FromArgb(int r, int g, int b)
        {
            return FromArgb(255, r, g, b);
        }

        /// <summary>"#RRGGBB" (opaque) or "#AARRGGBB".</summary>
        public static SimpleColor FromHex(string hex)
        {
            string digitos = hex.TrimStart('#');
            uint valor = uint.Parse(digitos, NumberStyles.HexNumber);
            if (digitos.Length <= 6)
                valor |= 0xFF000000;
            return new SimpleColor { Value = unchecked((int)valor) };
        }
    }
}
