// Stand-in for Android.Provider.MediaStore (no Android runtime here): the camera intent's names.
namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";
    }
}
