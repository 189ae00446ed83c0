using System;
using System.Collections.Generic;
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.oportunidade;
using com.pelnedex.crm.domain.oportunidade;

namespace com.pelnedex.crm.adapters.oportunidade
{
    class OportunidadeAdapter : FragmentPagerAdapter
    {
        private List<Android.Support.V4.App.Fragment> _fragmentList = new List<Android.Support.V4.App.Fragment>();

        public OportunidadeAdapter(Android.Support.V4.App.FragmentManager fm) : base(fm)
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

        public void AddFragment(OportunidadeFragment fragment)
        {
            _fragmentList.Add(fragment);
        }

        public void AddFragmentView(Func<LayoutInflater, ViewGroup, Bundle, View> view)
        {
            _fragmentList.Add(new FunilFragmentPredicator(view));
        }
    }
    
    public class ViewOportunidadePageListenerForActionBar : Android.Support.V4.View.ViewPager.SimpleOnPageChangeListener
    {
        private Android.App.ActionBar _bar;

        public ViewOportunidadePageListenerForActionBar(Android.App.ActionBar bar)
        {
            _bar = bar;
        }

        public override void OnPageSelected(int position)
        {
            _bar.SetSelectedNavigationItem(position);
        }
    }
    public static class ViewOportunidadePagerExtensions
    {
        public static Android.App.ActionBar.Tab GetOportunidadeViewPageTab(this Android.Support.V4.View.ViewPager viewPager, Android.App.ActionBar actionBar, string name)
        {
            var tab = actionBar.NewTab();
            tab.SetText(name);
            tab.TabSelected += (o, e) =>
            {
                viewPager.SetCurrentItem(actionBar.SelectedNavigationIndex, false);
            };
            return tab;
        }
    }
}
