// Stand-in: iTextSharp 4.1.6's iTextSharp.text.Color (the colour of PDF text, cell borders and
// backgrounds), taken by the app's PDF reports; the served port of that library calls it BaseColor,
// so this Color is a BaseColor under the old name with the old constant names.
namespace iTextSharp.text
{
    public class Color : BaseColor
    {
        public static readonly Color WHITE = new Color(255, 255, 255);
        public static readonly Color LIGHT_GRAY = new Color(192, 192, 192);
        public static readonly Color GRAY = new Color(128, 128, 128);
        public static readonly Color DARK_GRAY = new Color(64, 64, 64);
        public static readonly Color BLACK = new Color(0, 0, 0);
        public static readonly Color RED = new Color(255, 0, 0);
        public static readonly Color BLUE = new Color(0, 0, 255);

        public Color(int red, int green, int blue) : base(red, green, blue) { }

        public Color(int red, int green, int blue, int alpha) : base(red, green, blue, alpha) { }

        public Color(float red, float green, float blue) : base(red, green, blue) { }

        public Color(int argb) : base(argb) { }

        public Color(System.Drawing.Color color) : base(color.R, color.G, color.B, color.A) { }
    }
}
