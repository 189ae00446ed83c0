using System.Collections.Generic;
using Android.Gms.Maps.Model;

namespace com.pelnedex.crm.utils.maps
{
    /// <summary>
    /// A shape drawn on a map screen: its polygon (or route line), its id and kind, the point it
    /// starts at, and the circles drawn on its corners and centre.
    /// </summary>
    public class PolygonMaps
    {
        public long? id { get; set; }
        public string tipo { get; set; }
        public Polygon polygon { get; set; }
        public Polyline polyline { get; set; }
        public LatLng latLngInicial { get; set; }
        /// <summary>Circles on the corners (kept the same size on screen as the zoom changes).</summary>
        public List<Circle> listCircle { get; set; } = new List<Circle>();
        /// <summary>Circle on the centre of a grid cell.</summary>
        public Circle circleCenter { get; set; }
    }
}
