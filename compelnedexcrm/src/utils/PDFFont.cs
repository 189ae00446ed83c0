/*
 * Turns a font family, a size and a bold flag into iTextSharp fonts for PDF output. ToFont wraps
 * ToBaseFont, which picks a base font by family and weight. Arial and Trebuchet are read from the
 * Android assets of the given context, and Helvetica comes from the iTextSharp font factory. Each
 * of these six variants is cached per instance after its first use, while Times and Courier are
 * created on each call. Any exception while choosing or loading a font falls back to plain
 * Courier.
 */
using Android.Content;
using com.pelnedex.crm.arquitetura.cm.geral;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;

namespace com.pelnedex.crm.utils {

    public class PDFFont {

        public float Size { get; set; } = 9;
        public bool Bold { get; set; }
        public PDFFontFamily Name { get; set; }
        /// <summary>
        /// Used only to open the Arial and Trebuchet files under fonts/ in the app assets. A null
        /// context throws inside ToBaseFont, and the catch there turns that into Courier.
        /// </summary>
        private Context context { get; set; }

        /// <summary>
        /// Backing field for the lazy getter below; it stays null until Arial regular is first
        /// requested from this instance.
        /// </summary>
        private BaseFont _ARIAL;
        private BaseFont ARIAL {
            get {
                 
                if (_ARIAL == null) {
                    // The font bytes are read from the asset stream and passed in directly.
                    // Identity-H with embedding on writes the used glyphs into the PDF.
                    _ARIAL = BaseFont.CreateFont("arial.ttf", "Identity-H", false, true, DCUtils.ReadByteArray(context.Assets.Open("fonts/arial.ttf")), null);
                }

                return _ARIAL;
            }
        }

        private BaseFont _ARIAL_BOLD;
        private BaseFont ARIAL_BOLD {
            get {

                if (_ARIAL_BOLD == null) {
                    _ARIAL_BOLD = BaseFont.CreateFont("arialbd.ttf", "Identity-H", false, true, DCUtils.ReadByteArray(context.Assets.Open("fonts/arialbd.ttf")), null);
                }

                return _ARIAL_BOLD;
            }
        }

        private BaseFont _HELVETICA;
        private BaseFont HELVETICA {
            get {

                if (_HELVETICA == null) {
                    _HELVETICA = iTextSharp.text.FontFactory.GetFont("Helvetica", "Identity-H", false).GetCalculatedBaseFont(true);
                }

                return _HELVETICA;
            }
        }
        private BaseFont _HELVETICA_BOLD;
        private BaseFont HELVETICA_BOLD {
            get {

                if (_HELVETICA_BOLD == null) {
                    _HELVETICA_BOLD = iTextSharp.text.FontFactory.GetFont("Helvetica-Bold", "Identity-H", true).GetCalculatedBaseFont(true);
                }

                return _HELVETICA_BOLD;
            }
        }

        private BaseFont _TREBUCHET;
        private BaseFont TREBUCHET {
            get {

                if (_TREBUCHET == null) {
                    _TREBUCHET = BaseFont.CreateFont("trebuchet.ttf", "Identity-H", false, true, DCUtils.ReadByteArray(context.Assets.Open("fonts/trebuchet.ttf")), null);
                }

                return _TREBUCHET;
            }
        }

        private BaseFont _TREBUCHET_BOLD;
        private BaseFont TREBUCHET_BOLD {
            get {

                if (_TREBUCHET_BOLD == null) {
                    _TREBUCHET_BOLD = BaseFont.CreateFont("trebuchetbld.ttf", "Identity-H", false, true, DCUtils.ReadByteArray(context.Assets.Open("fonts/trebuchetbld.ttf")), null);
                }

                return _TREBUCHET_BOLD;
            }
        }

        /// <summary>
        /// Fonts load lazily, so building an instance reads no assets. The defaults match the
        /// property initializers: size 9, not bold.
        /// </summary>
        public PDFFont(Context context, PDFFontFamily Name, float Size = 9, bool Bold = false) {
            this.context = context;
            this.Name = Name;
            this.Size = Size;
            this.Bold = Bold;
        }

        /// <summary>
        /// Each call makes a new Font object. The base font under it is reused from this instance's
        /// cache for Arial, Helvetica and Trebuchet.
        /// </summary>
        public iTextSharp.text.Font ToFont() {

            return new iTextSharp.text.Font(ToBaseFont(), Size);
        }

        /// <summary>
        /// For example, Trebuchet with Bold set returns TREBUCHET_BOLD, which reads
        /// fonts/trebuchetbld.ttf on the first call only.
        /// </summary>
        public iTextSharp.text.pdf.BaseFont ToBaseFont() {
            try {
                switch (Name) {
                    case PDFFontFamily.Arial: return Bold ? ARIAL_BOLD : ARIAL;
                    case PDFFontFamily.Helvetica: return Bold ? HELVETICA_BOLD : HELVETICA;
                    case PDFFontFamily.Trebuchet: return Bold ? TREBUCHET_BOLD : TREBUCHET;
                    case PDFFontFamily.Times: return BaseFont.CreateFont(Bold ? "Times-Bold" : "Times-Roman", "Cp1252", true);
                    // Covers Courier and any other family value not matched above.
                    default: return BaseFont.CreateFont(Bold ? "Courier-Bold" : "Courier", "Cp1252", true);
                }
            } catch (Exception) {
                // The fallback ignores Bold. If this call also throws, the exception leaves the
                // method.
                return BaseFont.CreateFont("Courier", "Cp1252", true);
            }
        }
    }
}
