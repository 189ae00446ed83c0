/*
 * Holds four margins in pixels or points. The values are stored as given, and each getter converts
 * them through DCUtils.px2pt on every read when the unit is Pixels.
 */
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.utils {
    public class PDFMargin {
        /// <summary>
        /// Private and set only by the constructors, so a margin's unit cannot change after
        /// creation.
        /// </summary>
        private PDFUnit unit;
        private float _Top;
        public float Top {
            get {
                if (unit == PDFUnit.Pixels)
                    return DCUtils.px2pt(_Top);
                return _Top;
            }
            set {
                _Top = value;
            }
        }
        private float _Left;
        public float Left {
            get {
                if (unit == PDFUnit.Pixels)
                    return DCUtils.px2pt(_Left);
                return _Left;
            }
            set {
                _Left = value;
            }
        }
        private float _Bottom;
        public float Bottom {
            get {
                if (unit == PDFUnit.Pixels)
                    return DCUtils.px2pt(_Bottom);
                return _Bottom;
            }
            set {
                _Bottom = value;
            }
        }
        private float _Right;
        public float Right {
            get {
                if (unit == PDFUnit.Pixels)
                    return DCUtils.px2pt(_Right);
                return _Right;
            }
            set {
                _Right = value;
            }
        }
        /// <summary>
        /// The arguments run Top, Left, Bottom, Right, which is not clockwise order. Callers must
        /// pass them in this sequence.
        /// </summary>
        public PDFMargin(float Top, float Left, float Bottom, float Right, PDFUnit unit = PDFUnit.Pixels) {
            this.Top = Top;
            this.Left = Left;
            this.Bottom = Bottom;
            this.Right = Right;
            // Assigning unit last is harmless because the setters store raw values without reading
            // it.
            this.unit = unit;
        }
        /// <summary>
        /// For example, new PDFMargin(10) stores 10 on every side, and each side reads back as
        /// px2pt(10).
        /// </summary>
        public PDFMargin(float All, PDFUnit unit = PDFUnit.Pixels) {
            this.Top = All;
            this.Left = All;
            this.Bottom = All;
            this.Right = All;
            this.unit = unit;
        }
    }
}
