// Stand-in for Microsoft.AppCenter.AppCenter (not served here): starting the reporting only
// records which services the app asked for; reports stay in Crashes/Analytics in memory.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static readonly List<Type> Started = new List<Type>();

        public static void Start(params Type[] services)
        {
            lock (Started) Started.AddRange(services);
        }
    }
}
