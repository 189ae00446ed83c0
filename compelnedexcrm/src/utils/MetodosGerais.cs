using Android.Content.PM;

namespace com.pelnedex.crm.utils
{
    /// <summary>Settings the app's screens share.</summary>
    public static class MetodosGerais
    {
        /// <summary>
        /// The configuration changes a form screen handles itself (turning the device, the
        /// keyboard), so the screen is not created again and keeps what was typed.
        /// </summary>
        public const ConfigChanges configChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden;
    }
}
