using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace com.pelnedex.crm.utils.componentes
{
    /// <summary>Radio button of the app's forms (the choices of a form's radio group).</summary>
    public class DCRadioButton : RadioButton
    {
        public DCRadioButton(Context context) : base(context) { }

        public DCRadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        protected DCRadioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
