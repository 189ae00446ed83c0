using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace com.pelnedex.crm.utils.componentes
{
    /// <summary>
    /// Waiting dialog of the app's screens: a transparent, non-cancelable dialog that shows just the
    /// image it is given (the loading icon) in its middle while a job runs.
    /// </summary>
    public class TransparentProgressDialog : Dialog
    {
        private readonly ImageView iv;

        /// <summary>The dialog with the app's loading icon.</summary>
        public TransparentProgressDialog(Context context) : this(context, Resource.Drawable.loader)
        {
        }

        public TransparentProgressDialog(Context context, int resourceIdOfImage)
            : base(context, Resource.Style.TransparentProgressDialog)
        {
            SetTitle((string)null);
            SetCancelable(false);
            SetOnCancelListener(null);
            LinearLayout layout = new LinearLayout(context);
            layout.Orientation = Orientation.Vertical;
            iv = new ImageView(context);
            iv.SetImageResource(resourceIdOfImage);
            layout.AddView(iv, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent));
            SetContentView(layout, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent));
        }

        /// <summary>Sets the title and gives back the dialog, so that Show can follow.</summary>
        public new TransparentProgressDialog SetTitle(string titulo)
        {
            base.SetTitle(titulo);
            return this;
        }

        /// <summary>The screens show it inside a using block: leaving the block closes it.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Dismiss();
            base.Dispose(disposing);
        }
    }
}
