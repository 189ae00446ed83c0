using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace com.pelnedex.crm.utils.componentes
{
    /// <summary>
    /// Text drawn turned a quarter (the side buttons of the multi-selection screens); as a view it
    /// is a text view that keeps its text, tag, state and click.
    /// </summary>
    public class VerticalTextView : TextView
    {
        /// <summary>True when the text reads from top to bottom.</summary>
        public bool TopDown { get; set; } = true;

        public VerticalTextView(Context context) : base(context) { }

        public VerticalTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        protected VerticalTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
