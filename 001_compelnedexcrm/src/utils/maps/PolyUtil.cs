using System;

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
    }
}
