using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.Content;

namespace com.pelnedex.crm.utils
{
    public static partial class DroidUtils
    {
        /// <summary>True when a service of the given class is running in the app.</summary>
        public static bool IsServiceRunning(Type servico)
        {
            var manager = (ActivityManager)Application.Context.GetSystemService(Context.ActivityService);
            return manager.GetRunningServices(int.MaxValue).Any(s => s.Service.ClassName.Equals(Java.Lang.Class.FromType(servico).CanonicalName));
        }

        /// <summary>
        /// The edition's background colour: the colour "primary_" + the package's last name when the
        /// app has one, otherwise the primary colour.
        /// </summary>
        public static Color GetBackGroundColor(string packageName, Context context)
        {
            var edicao = packageName?.Substring(packageName.LastIndexOf('.') + 1);
            int cor = context.Resources.GetIdentifier("primary_" + edicao, "color", context.PackageName);
            return new Color(ContextCompat.GetColor(context, cor != 0 ? cor : Resource.Color.primary));
        }
    }
}
