namespace com.pelnedex.crm.domain.point
{
    /// <summary>
    /// A point in plane coordinates, for the area of a sketch polygon.
    /// </summary>
    public class Point
    {
        public double X { get; set; }
        public double Y { get; set; }
    }
}
