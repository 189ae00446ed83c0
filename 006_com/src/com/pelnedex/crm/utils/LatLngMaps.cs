namespace com.pelnedex.crm.utils
{
    /// <summary>
    /// A point of a map drawing (field sketch, property outline) in decimal degrees.
    /// </summary>
    public class LatLngMaps
    {
        public LatLngMaps(double latitude, double longitude)
        {
            this.latitude = latitude;
            this.longitude = longitude;
        }

        public double latitude { get; set; }

        public double longitude { get; set; }
    }
}
