// Stand-in for OsmSharp's GeoCoordinate (OsmSharp.Math.Geo) with the members this project calls.
using OsmSharp.Units;

namespace OsmSharp.Math.Geo
{
    public class GeoCoordinate
    {
        /// <summary>Mean earth radius in meters used for the great-circle distance.</summary>
        private const double RadiusOfEarth = 6371000;

        public GeoCoordinate(double latitude, double longitude)
        {
            this.Latitude = latitude;
            this.Longitude = longitude;
        }

        public double Latitude { get; private set; }

        public double Longitude { get; private set; }

        /// <summary>
        /// Great-circle (haversine) distance to the other point.
        /// </summary>
        public Meter DistanceReal(GeoCoordinate point)
        {
            double lat1 = Latitude * System.Math.PI / 180, lat2 = point.Latitude * System.Math.PI / 180;
            double dLat = lat2 - lat1;
            double dLon = (point.Longitude - Longitude) * System.Math.PI / 180;
            double a = System.Math.Sin(dLat / 2) * System.Math.Sin(dLat / 2)
                     + System.Math.Cos(lat1) * System.Math.Cos(lat2) * System.Math.Sin(dLon / 2) * System.Math.Sin(dLon / 2);
            double c = 2 * System.Math.Atan2(System.Math.Sqrt(a), System.Math.Sqrt(1 - a));
            return new Meter(RadiusOfEarth * c);
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "[{0},{1}]", Latitude, Longitude);
        }
    }
}
