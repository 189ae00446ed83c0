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

        /// <summary>The permission answers Xamarin.Essentials waits for; this host grants at once, so nothing waits.</summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}
