using System;
using SQLite;

using OsmSharp.Math.Geo;


namespace com.pelnedex.crm.domain.geocoordinatecrm
{

    /// <summary>
    /// A geocoordinate crm.
    /// </summary>
	public class GeoCoordinateCrm : GeoCoordinate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="com.pelnedex.crm.domain.geocoordinatecrm.GeoCoordinateCrm"/> class.
        /// </summary>
        /// <param name="latitude">Latitude.</param>
        /// <param name="longitude">Longitude.</param>
        /// <param name="altitude">Altitude.</param>
        public GeoCoordinateCrm(double latitude, double longitude, double altitude)
            : base(latitude, longitude)
        {
            // Altitude is get-only, so it can be set only in this constructor and is never null
            // after it.
            this.Altitude = new double?(altitude);
        }

        /// <summary>
        /// Gets the altitude.
        /// </summary>
        /// <value>The altitude.</value>
        public Double? Altitude { get; }
    }
}
