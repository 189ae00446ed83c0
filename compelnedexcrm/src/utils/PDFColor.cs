/*
 * Supplies a light grey iTextSharp color, built anew on every read.
 */
namespace com.pelnedex.crm.utils {
    public class PDFColor  {
        public static iTextSharp.text.Color GAINSBORO {
            get { return new iTextSharp.text.Color(220,220,220); }
        }
    }
}
