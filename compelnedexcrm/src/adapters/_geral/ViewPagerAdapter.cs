using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.View;
using Android.Support.V4.App;
using Java.Lang;
using String = Java.Lang.String;

namespace com.pelnedex.crm.adapters._geral
{
    public class ViewPagerAdapter : FragmentPagerAdapter
    {
        private List<(string, Android.Support.V4.App.Fragment)> mFragmentList = new List<(string, Android.Support.V4.App.Fragment)>();

        public ViewPagerAdapter(Android.Support.V4.App.FragmentManager manager) : base(manager) { }

        public override int Count
        {
            get { return mFragmentList.Count; }
        }

        public override Android.Support.V4.App.Fragment GetItem(int position)
        {
            return mFragmentList[position].Item2;
        }

        public void AddFragment(Android.Support.V4.App.Fragment fragment, string titulo)
        {
            mFragmentList.Add((titulo, fragment));
        }

        public void RemoveFragment(Android.Support.V4.App.Fragment fragment, string titulo)
        {
            mFragmentList.Remove((titulo, fragment));
        }

        public override ICharSequence GetPageTitleFormatted(int position)
        {
            return new String(mFragmentList[position].Item1);
        }

        public override long GetItemId(int position)
        {
            return base.GetItemId(position);
        }
        public override int GetItemPosition(Java.Lang.Object objectValue)
        {
            return base.GetItemPosition(objectValue);
        }
    }
}
