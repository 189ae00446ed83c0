/*
 * Interface converting a point from coordinates to pixels and back.
 */
using Android.Graphics;

namespace com.pelnedex.crm.utils.projection
{
    public interface IProjection
    {
        PointF FromCoordinatesToPixel(PointF coordinates);
        PointF FromPixelToCoordinates(PointF pixel);
    }
}
