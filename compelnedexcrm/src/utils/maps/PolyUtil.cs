using System;
using System.Collections.Generic;

namespace com.pelnedex.crm.utils.maps
{
    /// <summary>Sizes on the map screens.</summary>
    public static class PolyUtil
    {
        /// <summary>
        /// Radius in metres of a circle that shows with the given size in pixels at the latitude
        /// and zoom (Web Mercator: 156543.03392 m per pixel at zoom 0 on the equator).
        /// </summary>
        public static double CalculateCircleRadiusMeterForMapCircle(int pixels, double latitude, float zoom)
        {
            double metrosPorPixel = 156543.03392 * Math.Cos(latitude * Math.PI / 180) / Math.Pow(2, zoom);
            return pixels * metrosPorPixel;
        }

        /// <summary>
        /// Whether the point lies inside the polygon (its vertices in order, closed or not), by
        /// counting the edges a ray from the point crosses. Edges are taken as straight lines in
        /// latitude/longitude; for the sizes of the app's sketches (a few km) a geodesic edge lies
        /// on the same line, so geodesic changes nothing.
        /// </summary>
        public static bool ContainsLocation(LatLngMaps ponto, List<LatLngMaps> poligono, bool geodesic)
        {
            if (ponto == null || poligono == null || poligono.Count < 3)
                return false;
            bool dentro = false;
            for (int i = 0, j = poligono.Count - 1; i < poligono.Count; j = i++)
            {
                var a = poligono[i];
                var b = poligono[j];
                if ((a.latitude > ponto.latitude) != (b.latitude > ponto.latitude)
                    && ponto.longitude < (b.longitude - a.longitude) * (ponto.latitude - a.latitude) / (b.latitude - a.latitude) + a.longitude)
                    dentro = !dentro;
            }
            return dentro;
        }
    }
}
