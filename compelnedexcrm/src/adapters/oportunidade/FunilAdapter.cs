using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.oportunidade;
using com.pelnedex.crm.domain.oportunidade;
using static com.pelnedex.crm.activities.oportunidade.ConsultaFunil;

namespace com.pelnedex.crm.adapters.oportunidade
{
    public class FunilAdapter : FragmentStatePagerAdapter
    {
        private List<Android.Support.V4.App.Fragment> _fragmentList = new List<Android.Support.V4.App.Fragment>();

        public FunilAdapter(Android.Support.V4.App.FragmentManager fm) : base(fm)
        {
            if (fm.Fragments != null)
            {
                fm.Fragments.Clear();
            }
        }

        public override int Count
        {
            get { return _fragmentList.Count; }
        }

        public override Android.Support.V4.App.Fragment GetItem(int position)
        {
            return _fragmentList[position];
        }

        public void AddFragment(FunilFragment fragment)
        {
            _fragmentList.Add(fragment);
        }

        public void AddFragmentView(List<itFunil> Funis,ConsultaFunil Context)
        {
            _fragmentList.Add(new FunilFragment(Funis, Context));
        }
    }

    public class ViewPageListenerForActionBar : Android.Support.V4.View.ViewPager.SimpleOnPageChangeListener
    {
        private Android.App.ActionBar _bar;

        public ViewPageListenerForActionBar(Android.App.ActionBar bar)
        {
            _bar = bar;
        }

        public override void OnPageSelected(int position)
        {
            _bar.SetSelectedNavigationItem(position);
        }
    }
}
