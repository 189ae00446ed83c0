using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace com.pelnedex.crm.utils.componentes
{
    /// <summary>
    /// Pager of the tabbed screens. Swiping between the pages can be switched off (a screen keeps
    /// the user on its first page until its fields are filled).
    /// </summary>
    public class CustomViewPager : ViewPager
    {
        private bool pagingEnabled = true;

        public CustomViewPager(Context context) : base(context) { }

        public CustomViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        protected CustomViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>Allows or stops swiping between the pages.</summary>
        public void SetPagingEnabled(bool enabled)
        {
            pagingEnabled = enabled;
            PagingEnabledHost = enabled;
        }

        public bool IsPagingEnabled() => pagingEnabled;

        public override bool OnInterceptTouchEvent(MotionEvent ev) => pagingEnabled && base.OnInterceptTouchEvent(ev);
    }

    /// <summary>The action bar tabs of a pager's pages.</summary>
    public static class ViewPagerExtensions
    {
        /// <summary>
        /// A tab showing the title (bold when asked) that shows the pager's page of the same
        /// position when selected, then calls aoSelecionar.
        /// </summary>
        public static ActionBar.Tab GetViewPageTab(this ViewPager viewPager, ActionBar actionBar, string titulo, bool negrito = false, Action<ActionBar.Tab> aoSelecionar = null)
        {
            var texto = new TextView(viewPager.Context) { Text = titulo ?? string.Empty, Gravity = GravityFlags.Center };
            if (negrito)
                texto.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
            var tab = actionBar.NewTab().SetText(titulo).SetCustomView(texto);
            tab.TabSelected += (s, e) =>
            {
                if (viewPager.CurrentItem != tab.Position)
                    viewPager.CurrentItem = tab.Position;
                aoSelecionar?.Invoke(tab);
            };
            return tab;
        }
    }
}
