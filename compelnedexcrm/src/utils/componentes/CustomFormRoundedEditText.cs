using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace com.pelnedex.crm.utils.componentes
{
    /// <summary>
    /// The form field with rounded borders (list rows that are typed in); it validates and
    /// formats as CustomFormEditText.
    /// </summary>
    public class CustomFormRoundedEditText : CustomFormEditText
    {
        public CustomFormRoundedEditText(Context context) : base(context) { }

        public CustomFormRoundedEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public CustomFormRoundedEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected CustomFormRoundedEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
