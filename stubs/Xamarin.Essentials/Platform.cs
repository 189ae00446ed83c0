// Stand-in for Xamarin.Essentials.Platform: the app hands it its first activity, which the other
// stand-in members take as the screen in front.
using Android.App;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle)
        {
            CurrentActivity = activity;
        }
    }
}
