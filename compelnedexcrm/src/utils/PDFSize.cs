/*
 * Holds a width and a height, stored raw and converted from pixels to points on read when Unit is
 * Pixels, the default.
 */
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.utils {
    public class PDFSize {
        /// <summary>
        /// Unlike the location, margin and padding classes, this class exposes its unit for
        /// reading. It is still set only in the constructor.
        /// </summary>
        public PDFUnit Unit { get; private set; }
        private float _Width;
        public float Width {
            get {
                if (Unit == PDFUnit.Pixels)
                    return DCUtils.px2pt(_Width);
                return _Width;
            }
            set {
                _Width = value;
            }
        }
        private float _Height;
        public float Height {
            get {
                if (Unit == PDFUnit.Pixels)
                    return DCUtils.px2pt(_Height);
                return _Height;
            }
            set {
                _Height = value;
            }
        }
        /// <summary>
        /// The setters store raw values, so the unit assigned afterwards still decides how Width
        /// and Height are read.
        /// </summary>
        public PDFSize(float Width, float Height, PDFUnit unit = PDFUnit.Pixels) {
            this.Width = Width;
            this.Height = Height;
            Unit = unit;
        }
        public override string ToString() {
            string um = Unit == PDFUnit.Pixels ? "px" : "pt";
            return $"{this.Width}{um};{this.Height}{um}";
        }
    }
}
