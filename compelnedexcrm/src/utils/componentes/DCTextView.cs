using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace com.pelnedex.crm.utils.componentes
{
    /// <summary>
    /// Label of the app's forms. The form validation finds it by its type name, takes it as the
    /// label of the field after it and marks it with " *" when that field is required.
    /// </summary>
    public class DCTextView : TextView
    {
        public DCTextView(Context context) : base(context) { }

        public DCTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public DCTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected DCTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
