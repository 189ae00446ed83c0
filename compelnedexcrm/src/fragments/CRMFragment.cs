using Android.Support.V4.App;

namespace com.pelnedex.crm.fragments
{
    /// <summary>
    /// Base of the app's fragments: each screen fragment reaches the activity that holds it through
    /// newActivity and casts it to that activity's type.
    /// </summary>
    public partial class CRMFragment : Fragment
    {
        protected FragmentActivity newActivity => Activity;

        /// <summary>Leaves this fragment: the last fragment transaction of its activity is undone.</summary>
        protected void PopFragment()
        {
            newActivity?.SupportFragmentManager.PopBackStack();
        }
    }
}
