using System;
using System.Collections.Generic;

namespace com.pelnedex.crm.utils
{
    /// <summary>
    /// Geometry on the earth's sphere for map points: distances, angles, offsets and polygon
    /// areas, in metres and square metres.
    /// </summary>
    public static class SphericalUtil
    {
        private const double RaioDaTerra = 6371009;

        private static double Rad(double graus) => graus * Math.PI / 180;

        private static double Graus(double rad) => rad * 180 / Math.PI;

        /// <summary>
        /// Central angle between two points, in radians (haversine).
        /// </summary>
        public static double ComputeAngleBetween(LatLngMaps de, LatLngMaps para)
        {
            double lat1 = Rad(de.latitude), lat2 = Rad(para.latitude);
            double dLat = lat2 - lat1, dLng = Rad(para.longitude - de.longitude);
            double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return 2 * Math.Asin(Math.Min(1, Math.Sqrt(h)));
        }

        public static double ComputeDistanceBetween(LatLngMaps de, LatLngMaps para)
        {
            return ComputeAngleBetween(de, para) * RaioDaTerra;
        }

        /// <summary>
        /// Initial heading from "de" to "para", in degrees clockwise from north (-180..180).
        /// </summary>
        public static double ComputeHeading(LatLngMaps de, LatLngMaps para)
        {
            double lat1 = Rad(de.latitude), lat2 = Rad(para.latitude), dLng = Rad(para.longitude - de.longitude);
            return Graus(Math.Atan2(Math.Sin(dLng) * Math.Cos(lat2), Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLng)));
        }

        /// <summary>
        /// The point reached from "de" after the distance (metres) along the heading (degrees
        /// clockwise from north).
        /// </summary>
        public static LatLngMaps ComputeOffset(LatLngMaps de, double distancia, double rumo)
        {
            double d = distancia / RaioDaTerra, r = Rad(rumo);
            double lat = Rad(de.latitude), lng = Rad(de.longitude);
            double lat2 = Math.Asin(Math.Sin(lat) * Math.Cos(d) + Math.Cos(lat) * Math.Sin(d) * Math.Cos(r));
            double lng2 = lng + Math.Atan2(Math.Sin(r) * Math.Sin(d) * Math.Cos(lat), Math.Cos(d) - Math.Sin(lat) * Math.Sin(lat2));
            return new LatLngMaps(Graus(lat2), Graus(lng2));
        }

        /// <summary>
        /// Area of the closed path, positive when the points run counter-clockwise.
        /// </summary>
        public static double ComputeSignedArea(IList<LatLngMaps> caminho)
        {
            if (caminho == null || caminho.Count < 3)
                return 0;

            double total = 0;
            LatLngMaps anterior = caminho[caminho.Count - 1];
            double tanLatAnt = Math.Tan((Math.PI / 2 - Rad(anterior.latitude)) / 2);
            double lngAnt = Rad(anterior.longitude);
            foreach (var ponto in caminho)
            {
                double tanLat = Math.Tan((Math.PI / 2 - Rad(ponto.latitude)) / 2);
                double lng = Rad(ponto.longitude);
                double dLng = lng - lngAnt;
                double t = tanLat * tanLatAnt;
                total += 2 * Math.Atan2(t * Math.Sin(dLng), 1 + t * Math.Cos(dLng));
                tanLatAnt = tanLat;
                lngAnt = lng;
            }
            return total * RaioDaTerra * RaioDaTerra;
        }
    }
}
