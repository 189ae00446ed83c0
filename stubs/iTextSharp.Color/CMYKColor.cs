// Stand-in: iTextSharp 4.1.6's iTextSharp.text.pdf.CMYKColor, a colour given as cyan, magenta,
// yellow and black, which the app's PDF reports pass where an iTextSharp.text.Color is taken; it
// is kept as the RGB colour those four values give.
namespace iTextSharp.text.pdf
{
    public class CMYKColor : iTextSharp.text.Color
    {
        public CMYKColor(int cyan, int magenta, int yellow, int black)
            : this(cyan / 255f, magenta / 255f, yellow / 255f, black / 255f) { }

        public CMYKColor(float cyan, float magenta, float yellow, float black)
            : base(Rgb(cyan, black), Rgb(magenta, black), Rgb(yellow, black)) { }

        private static int Rgb(float cor, float black) => (int)System.Math.Round(255 * (1 - cor) * (1 - black));
    }
}
