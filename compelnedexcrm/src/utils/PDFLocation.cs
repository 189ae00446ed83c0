/*
 * Holds a point whose coordinates are stored as given and converted from pixels to points on each
 * read when the unit is Pixels, the default.
 */
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.utils {
    public class PDFLocation {
        private PDFUnit unit;
        private float _X;
        /// <summary>
        /// Conversion happens on read, so the stored value keeps the caller's unit. The unit is
        /// private and set only in the constructor.
        /// </summary>
        public float X {
            get {
                if (unit == PDFUnit.Pixels)
                    return DCUtils.px2pt(_X);
                return _X;
            }
            set {
                _X = value;
            }
        }
        private float _Y;
        public float Y {
            get {
                if (unit == PDFUnit.Pixels)
                    return DCUtils.px2pt(_Y);
                return _Y;
            }
            set {
                _Y = value;
            }
        }
        public PDFLocation(float X, float Y, PDFUnit unit = PDFUnit.Pixels) {
            this.X = X;
            this.Y = Y;
            // The setters ignore unit, so assigning it after X and Y still governs how both are
            // read.
            this.unit = unit;
        }
        public override string ToString() {
            string um = unit == PDFUnit.Pixels ? "px" : "pt";
            return $"{this.X}{um};{this.Y}{um}";
        }
    }
}
