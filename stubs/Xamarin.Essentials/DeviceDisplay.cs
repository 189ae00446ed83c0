// Stand-in for Xamarin.Essentials.DeviceDisplay: the screen of this host's device (the Android
// stand-in's display metrics).
namespace Xamarin.Essentials
{
    public enum DisplayOrientation { Unknown = 0, Portrait = 1, Landscape = 2 }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density, DisplayOrientation orientation)
        {
            Width = width; Height = height; Density = density; Orientation = orientation;
        }
        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
        public DisplayOrientation Orientation { get; }
    }

    public static class DeviceDisplay
    {
        public static bool KeepScreenOn { get; set; }

        public static DisplayInfo MainDisplayInfo
        {
            get
            {
                var metricas = global::Android.App.Application.Context.Resources.DisplayMetrics;
                return new DisplayInfo(metricas.WidthPixels, metricas.HeightPixels, metricas.Density,
                    metricas.WidthPixels > metricas.HeightPixels ? DisplayOrientation.Landscape : DisplayOrientation.Portrait);
            }
        }
    }
}
