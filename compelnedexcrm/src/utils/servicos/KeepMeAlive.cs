/*
 * Started Android service that, while running, writes a debug log line every four seconds from a
 * timer, and it cannot be bound. Each start disposes the previous timer and replaces it, and
 * returns NotSticky.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Java.Lang;

namespace com.pelnedex.crm.utils.servicos
{
    [Service]
    class KeepMeAlive : Service
    {
        private static readonly string TAG = "X:" + typeof(KeepMeAlive).Name;
        private System.Timers.Timer _timer;
        private static readonly int TimerWait = (int)TimeSpan.FromSeconds(4).TotalMilliseconds;

        public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            // The placeholders follow argument order: {0} is the flags, {1} the start id and {2}
            // the time, even though the time comes first in the text.
            Log.Debug(TAG, "Chamado em {2}, flags={0}, startid={1}", flags, startId, DateTime.UtcNow);

            // This method will be called when our service is started

            _timer?.Dispose();
            // The timer raises Elapsed repeatedly on a thread-pool thread, since AutoReset
            // defaults to true.
            _timer = new System.Timers.Timer(TimerWait);
            _timer.Elapsed += (sender, e) =>
            {
                Log.Debug(TAG,
                          "Oi Marcelo, você é uma graxinha! {0}", DateTime.UtcNow);
            };
            _timer.Enabled = true;
            return StartCommandResult.NotSticky;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            _timer.Dispose();
            _timer = null;
            Log.Debug(TAG, "Destruido em {0}.", DateTime.UtcNow);
        }

        /// <summary>
        /// Returning null means clients cannot bind, so the service is only started and stopped.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }


    }
}
