// Stand-in for Xamarin.Essentials.Permissions / PermissionStatus / AppInfo: the host grants what the
// app asks for (as the Android stand-in's RequestPermissions does); the settings screen is recorded
// as an outside screen.
using System.Threading.Tasks;
using Android.Content;
using Android.Host;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown = 0,
        Denied = 1,
        Disabled = 2,
        Granted = 3,
        Restricted = 4
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            public virtual Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);
            public virtual Task<PermissionStatus> RequestAsync() => Task.FromResult(PermissionStatus.Granted);
        }

        public class LocationWhenInUse : BasePermission { }
        public class LocationAlways : BasePermission { }
        public class Camera : BasePermission { }
        public class StorageRead : BasePermission { }
        public class StorageWrite : BasePermission { }
        public class Photos : BasePermission { }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() => new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() => new TPermission().RequestAsync();
    }

    public static class AppInfo
    {
        public static string PackageName => Device.PackageName;
        public static string VersionString => Device.VersionName;
        public static string BuildString => Device.VersionCode.ToString();

        /// <summary>The app's page of the system settings: an outside screen, recorded.</summary>
        public static void ShowSettingsUI()
        {
            Device.External.Add("android.settings.APPLICATION_DETAILS_SETTINGS package:" + Device.PackageName);
        }
    }
}
