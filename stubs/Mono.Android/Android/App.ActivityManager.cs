// Stand-in for Android.App.ActivityManager (no Android runtime here): the services the host runs.
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.App
{
    public class ActivityManager : Java.Lang.Object
    {
        public IList<RunningServiceInfo> GetRunningServices(int maxNum) =>
            ServiceHost.RunningTypes.Take(maxNum).Select(t => new RunningServiceInfo { Service = new ComponentName((Context)null, t) }).ToList();

        public class RunningServiceInfo : Java.Lang.Object
        {
            public ComponentName Service { get; set; }
        }
    }
}
