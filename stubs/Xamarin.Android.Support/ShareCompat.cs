// Stand-in for Android.Support.V4.App.ShareCompat (no Android runtime here): builds the share
// intent and starts it; no app takes it here, so the host records it as sent outside.
using Android.App;
using Android.Content;

namespace Android.Support.V4.App
{
    public static class ShareCompat
    {
        public class IntentBuilder : Java.Lang.Object
        {
            private readonly Activity activity;
            private readonly Intent intent = new Intent("android.intent.action.SEND");
            private readonly System.Collections.Generic.List<string> emails = new System.Collections.Generic.List<string>();

            private IntentBuilder(Activity activity) { this.activity = activity; }

            public static IntentBuilder From(Activity launchingActivity) => new IntentBuilder(launchingActivity);

            public IntentBuilder SetType(string mimeType) { intent.SetType(mimeType); return this; }

            public IntentBuilder AddEmailTo(string address)
            {
                emails.Add(address);
                intent.PutExtra("android.intent.extra.EMAIL", emails.ToArray());
                return this;
            }

            public void StartChooser() => activity.StartActivity(Intent.CreateChooser(intent, (string)null));
        }
    }
}
