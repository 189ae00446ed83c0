/*
 * Extends OsmSharp's GeoCoordinate with an id, a tipoPoint string, a novo flag and a decimal
 * ordem, carried alongside latitude and longitude.
 */
using System;
using SQLite;
using OsmSharp.Math.Geo;

namespace com.pelnedex.crm.domain.geocoordinatecroqui
{
    /// <summary>
    /// A geocoordinate croqui.
    /// </summary>
    public class GeoCoordinateCroqui : GeoCoordinate
    {
        public long id { get; set; }

        public String tipoPoint { get; set; }

        public bool novo { get; set; }

        public decimal ordem { get; set; }

        /// <summary>
        /// Only latitude and longitude are required; the other four default to null, false, 0 and
        /// 0.
        /// </summary>
        public GeoCoordinateCroqui(double latitude, double longitude, String tipoPoint = null, bool novo = false, decimal ordem = 0, long id = 0)
            : base(latitude, longitude)
        {
            this.tipoPoint = tipoPoint;
            this.novo = novo;
            this.ordem = ordem;      
            this.id = id;
        }
    }
}
