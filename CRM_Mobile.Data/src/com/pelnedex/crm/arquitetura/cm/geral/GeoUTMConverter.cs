using System;

namespace com.pelnedex.crm.arquitetura.cm.geral
{
    /// <summary>
    /// Converts between latitude/longitude (WGS84, degrees) and UTM metres. ToUTM leaves the easting
    /// and northing in X and Y and the zone in Zone; ToLatLon leaves the point in Latitude and
    /// Longitude. The sketch screens use it to put a margin in metres around a sketch.
    /// </summary>
    public class GeoUTMConverter
    {
        public enum Hemisphere
        {
            N = 0,
            S = 1,
            Northern = N,
            Southern = S
        }

        private const double a = 6378137.0;               // WGS84 semi-major axis
        private const double f = 1 / 298.257223563;       // WGS84 flattening
        private const double k0 = 0.9996;
        private const double falsoLeste = 500000.0;
        private const double falsoNorteSul = 10000000.0;

        public double X { get; private set; }
        public double Y { get; private set; }
        public int Zone { get; private set; }
        public Hemisphere Hemisferio { get; private set; }
        public double Latitude { get; private set; }
        public double Longitude { get; private set; }

        public void ToUTM(double latitude, double longitude)
        {
            Zone = (int)Math.Floor((longitude + 180.0) / 6) + 1;
            Hemisferio = latitude < 0 ? Hemisphere.S : Hemisphere.N;

            double e2 = f * (2 - f);
            double ep2 = e2 / (1 - e2);
            double lat = Graus2Rad(latitude);
            double lon0 = Graus2Rad((Zone - 1) * 6 - 180 + 3);
            double lon = Graus2Rad(longitude);

            double n = a / Math.Sqrt(1 - e2 * Math.Sin(lat) * Math.Sin(lat));
            double t = Math.Tan(lat) * Math.Tan(lat);
            double c = ep2 * Math.Cos(lat) * Math.Cos(lat);
            double A = Math.Cos(lat) * (lon - lon0);
            double m = ArcoMeridiano(lat, e2);

            X = k0 * n * (A + (1 - t + c) * Math.Pow(A, 3) / 6 + (5 - 18 * t + t * t + 72 * c - 58 * ep2) * Math.Pow(A, 5) / 120) + falsoLeste;
            Y = k0 * (m + n * Math.Tan(lat) * (A * A / 2 + (5 - t + 9 * c + 4 * c * c) * Math.Pow(A, 4) / 24
                + (61 - 58 * t + t * t + 600 * c - 330 * ep2) * Math.Pow(A, 6) / 720));
            if (latitude < 0)
                Y += falsoNorteSul;
        }

        public void ToLatLon(double x, double y, int zone, Hemisphere hemisferio)
        {
            double e2 = f * (2 - f);
            double ep2 = e2 / (1 - e2);
            double e1 = (1 - Math.Sqrt(1 - e2)) / (1 + Math.Sqrt(1 - e2));

            double xs = x - falsoLeste;
            double ys = hemisferio == Hemisphere.S ? y - falsoNorteSul : y;
            double lon0 = Graus2Rad((zone - 1) * 6 - 180 + 3);

            double m = ys / k0;
            double mu = m / (a * (1 - e2 / 4 - 3 * e2 * e2 / 64 - 5 * e2 * e2 * e2 / 256));
            double phi1 = mu + (3 * e1 / 2 - 27 * Math.Pow(e1, 3) / 32) * Math.Sin(2 * mu)
                + (21 * e1 * e1 / 16 - 55 * Math.Pow(e1, 4) / 32) * Math.Sin(4 * mu)
                + (151 * Math.Pow(e1, 3) / 96) * Math.Sin(6 * mu)
                + (1097 * Math.Pow(e1, 4) / 512) * Math.Sin(8 * mu);

            double n1 = a / Math.Sqrt(1 - e2 * Math.Sin(phi1) * Math.Sin(phi1));
            double t1 = Math.Tan(phi1) * Math.Tan(phi1);
            double c1 = ep2 * Math.Cos(phi1) * Math.Cos(phi1);
            double r1 = a * (1 - e2) / Math.Pow(1 - e2 * Math.Sin(phi1) * Math.Sin(phi1), 1.5);
            double d = xs / (n1 * k0);

            double lat = phi1 - (n1 * Math.Tan(phi1) / r1) * (d * d / 2 - (5 + 3 * t1 + 10 * c1 - 4 * c1 * c1 - 9 * ep2) * Math.Pow(d, 4) / 24
                + (61 + 90 * t1 + 298 * c1 + 45 * t1 * t1 - 252 * ep2 - 3 * c1 * c1) * Math.Pow(d, 6) / 720);
            double lon = lon0 + (d - (1 + 2 * t1 + c1) * Math.Pow(d, 3) / 6
                + (5 - 2 * c1 + 28 * t1 - 3 * c1 * c1 + 8 * ep2 + 24 * t1 * t1) * Math.Pow(d, 5) / 120) / Math.Cos(phi1);

            Zone = zone;
            Hemisferio = hemisferio;
            X = x;
            Y = y;
            Latitude = lat * 180.0 / Math.PI;
            Longitude = lon * 180.0 / Math.PI;
        }

        private static double ArcoMeridiano(double lat, double e2)
        {
            return a * ((1 - e2 / 4 - 3 * e2 * e2 / 64 - 5 * e2 * e2 * e2 / 256) * lat
                - (3 * e2 / 8 + 3 * e2 * e2 / 32 + 45 * e2 * e2 * e2 / 1024) * Math.Sin(2 * lat)
                + (15 * e2 * e2 / 256 + 45 * e2 * e2 * e2 / 1024) * Math.Sin(4 * lat)
                - (35 * e2 * e2 * e2 / 3072) * Math.Sin(6 * lat));
        }

        private static double Graus2Rad(double graus)
        {
            return graus * Math.PI / 180.0;
        }
    }
}
