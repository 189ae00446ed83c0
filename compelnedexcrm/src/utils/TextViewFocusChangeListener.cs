using Android.App;
using Android.Views;
using Android.Views.InputMethods;

namespace com.pelnedex.crm.utils
{
    /// <summary>
    /// Focus listener of a picker's search box: the keyboard shows while the box has the focus and
    /// hides when it leaves.
    /// </summary>
    public class TextViewFocusChangeListener : Java.Lang.Object, View.IOnFocusChangeListener
    {
        private readonly Activity activity;

        public TextViewFocusChangeListener(Activity activity)
        {
            this.activity = activity;
        }

        public void OnFocusChange(View v, bool hasFocus)
        {
            if (hasFocus)
                ((InputMethodManager)activity.GetSystemService(Android.Content.Context.InputMethodService))?.ShowSoftInput(v, ShowFlags.Implicit);
            else
                DroidUtils.EscondeTeclado(activity, v);
        }
    }
}
