// Stand-in for Android.App.NotificationManager (no Android runtime here): the notifications the
// app shows, kept by id until cancelled.
using System.Collections.Generic;

namespace Android.App
{
    public class NotificationManager : Java.Lang.Object
    {
        /// <summary>Notifications on show, by id.</summary>
        public static readonly Dictionary<int, Notification> Shown = new Dictionary<int, Notification>();

        public void Notify(int id, Notification notification)
        {
            lock (Shown) Shown[id] = notification;
            System.Console.Error.WriteLine($"I/Notification: {notification?.Title}: {notification?.Text}");
        }

        public void Cancel(int id)
        {
            lock (Shown) Shown.Remove(id);
        }

        public void CancelAll()
        {
            lock (Shown) Shown.Clear();
        }
    }
}
