// Stand-in for Microsoft.AppCenter.Crashes and Microsoft.AppCenter.Analytics: nothing leaves the
// machine; each report is kept in memory so a caller or test can read it back.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static readonly List<KeyValuePair<Exception, IDictionary<string, string>>> Reported =
            new List<KeyValuePair<Exception, IDictionary<string, string>>>();

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            lock (Reported)
                Reported.Add(new KeyValuePair<Exception, IDictionary<string, string>>(exception, properties));
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, IDictionary<string, string>>> Events =
            new List<KeyValuePair<string, IDictionary<string, string>>>();

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            lock (Events)
                Events.Add(new KeyValuePair<string, IDictionary<string, string>>(name, properties));
        }
    }
}
