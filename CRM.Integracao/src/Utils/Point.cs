/*
 * A mutable 2D point with double coordinates. Two points are equal only when both coordinates
 * match exactly, and the point prints as "X Y" with dots as decimal separators.
 */
namespace CRM.Integracao.Utils
{
    public class Point
    {
        private double _x;
        private double _y;

        /// <summary>
        /// Cria um ponto.
        /// </summary>
        /// <param name="X">Valor x do ponto.</param>
        /// <param name="Y">Valor y do ponto.</param>
        public Point(double X, double Y)
        {
            _x = X;
            _y = Y;
        }

        public double X
        {
            get { return _x; }
            set { _x = value; }
        }

        public double Y
        {
            get { return _y; }
            set { _y = value; }
        }

        public override bool Equals(object obj)
        {
            if (obj is Point)
            {
                Point point = (Point)obj;
                // The comparison is exact, with no tolerance, so values that differ only by
                // rounding are unequal.
                return (this._x == point._x &&
                    this._y == point._y);
            }
            return false;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Zero hashes to 0 so that 0.0 and -0.0, which Equals treats as equal, also share
                // a hash code.
                int hx = _x == 0 ? 0 : _x.GetHashCode();
                int hy = _y == 0 ? 0 : _y.GetHashCode();
                return (hx * 397) ^ hy;
            }
        }

        public override string ToString()
        {
            // Under cultures with a decimal comma the commas become dots, so X = 1.5, Y = 2 prints
            // as "1.5 2".
            return string.Format("{0} {1}", X, Y).Replace(",", ".");
        }
    }
}
