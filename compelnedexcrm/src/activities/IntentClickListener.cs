/*
 * Turns the text shown in a TextView into an Android intent when a view is clicked, so one
 * listener class serves both phone and e-mail fields depending on the TipoIntent given at
 * construction.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Locations;
using Android.Support.V4.App;
using Android.Util;
using Android.Support.V4.Content;
using Android.Graphics;
using com.pelnedex.crm.domain;

namespace com.pelnedex.crm.activities
{
    /// <summary>
    /// Click listener that acts on the text currently shown in textView, chosen by tipoIntent: TELEFONE
    /// places a call, EMAIL opens a mail chooser. Unmatched TipoIntent values do nothing.
    /// </summary>
    public class IntentClickListener : Java.Lang.Object, Android.Views.View.IOnClickListener
    {
        private Activity activity;

        private TextView textView;

        private TipoIntent tipoIntent;

        /// <summary>
        /// The listener keeps the TextView itself rather than its text and reads Text only at click
        /// time, so later edits to the field are picked up.
        /// </summary>
        public IntentClickListener(Activity activity,TipoIntent tipoIntent, TextView textView)
        {
            this.activity = activity;
            this.tipoIntent = tipoIntent;
            this.textView = textView;
        }

        public void OnClick(View v)
        {
            // An empty field returns before any intent is built, so a blank field never opens a
            // dialer or mail app.
            if (string.Empty.Equals(textView.Text))
            {
                return;
            }

            Intent i = null;

            switch (tipoIntent)
            {
                case TipoIntent.TELEFONE:

                    i = new Intent(Intent.ActionCall);
                    // The text is appended to the tel: scheme as-is, so 5551234 becomes
                    // tel:5551234; ActionCall places the call directly, which Android allows only
                    // with the CALL_PHONE permission.
                    i.SetData(Android.Net.Uri.Parse("tel:" + textView.Text));
                    activity.StartActivity(i);
                   
                    break;
                case TipoIntent.EMAIL:

                    // The message/rfc822 type marks the content as e-mail so the chooser offers
                    // mail apps, and the field's text becomes the only recipient.
                    ShareCompat.IntentBuilder.From(activity).SetType("message/rfc822").AddEmailTo(textView.Text).StartChooser();
                    break;
            }
        }
    }
}
