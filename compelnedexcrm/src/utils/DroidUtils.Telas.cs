using Android.App;
using Android.Views;
using Android.Widget;

namespace com.pelnedex.crm.utils
{
    /// <summary>Screen helpers: tabs of the action bar and lists shown at full height.</summary>
    public static partial class DroidUtils
    {
        /// <summary>Selects the action bar tab at the position; a position with no tab changes nothing.</summary>
        public static void SelectTab(Activity activity, ActionBar actionBar, int position)
        {
            if (actionBar == null || position < 0 || position >= actionBar.TabCount)
                return;
            activity.RunOnUiThread(() => actionBar.SelectTab(actionBar.GetTabAt(position)));
        }

        /// <summary>
        /// Gives the list the height of all its rows and dividers, so inside a scrolling screen it
        /// shows every row instead of scrolling by itself.
        /// </summary>
        public static void ExpandListView(ListView listView)
        {
            IListAdapter adapter = listView?.Adapter;
            if (adapter == null)
                return;

            int larguraSpec = View.MeasureSpec.MakeMeasureSpec(listView.Width, MeasureSpecMode.AtMost);
            int alturaTotal = 0;
            View item = null;
            for (int i = 0; i < adapter.Count; i++)
            {
                item = adapter.GetView(i, null, listView);
                item.Measure(larguraSpec, View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
                alturaTotal += item.MeasuredHeight;
            }

            ViewGroup.LayoutParams parametros = listView.LayoutParameters ?? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0);
            parametros.Height = alturaTotal + (listView.DividerHeight * System.Math.Max(0, adapter.Count - 1));
            listView.LayoutParameters = parametros;
            listView.RequestLayout();
        }
    }
}
