// Stand-in for Android.App.AlarmManager and PendingIntent (no Android runtime here): an alarm is
// a timer that sends its pending intent when the wall-clock time comes.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content;

namespace Android.App
{
    public enum AlarmType { ElapsedRealtime = 3, ElapsedRealtimeWakeup = 2, Rtc = 1, RtcWakeup = 0 }

    [Flags]
    public enum PendingIntentFlags { OneShot = 1073741824, NoCreate = 536870912, CancelCurrent = 268435456, UpdateCurrent = 134217728, Immutable = 67108864 }

    public sealed class PendingIntent : Java.Lang.Object
    {
        internal Context Context { get; private set; }
        internal int RequestCode { get; private set; }
        internal Intent Intent { get; private set; }

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent { Context = context, RequestCode = requestCode, Intent = intent };

        internal string Key => Intent?.ComponentType?.FullName + "|" + Intent?.Action + "|" + RequestCode;

        /// <summary>Sends the intent as a broadcast.</summary>
        public void Send() => Context.SendBroadcast(Intent);
    }

    public class AlarmManager : Java.Lang.Object
    {
        static readonly Dictionary<string, Timer> alarms = new Dictionary<string, Timer>();

        /// <summary>Sends the intent at the time given in milliseconds since 1970 (UTC); a time past sends it at once.</summary>
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            Cancel(operation);
            long espera = Math.Max(0, triggerAtMillis - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            var timer = new Timer(_ => { lock (alarms) alarms.Remove(operation.Key); operation.Send(); }, null, espera, Timeout.Infinite);
            lock (alarms) alarms[operation.Key] = timer;
        }

        public void SetExact(AlarmType type, long triggerAtMillis, PendingIntent operation) => Set(type, triggerAtMillis, operation);

        public void Cancel(PendingIntent operation)
        {
            lock (alarms)
            {
                if (alarms.TryGetValue(operation.Key, out var t)) { t.Dispose(); alarms.Remove(operation.Key); }
            }
        }
    }
}
