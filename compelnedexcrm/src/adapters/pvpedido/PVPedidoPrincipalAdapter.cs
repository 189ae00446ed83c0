/*
 * Serves pager pages from an in-memory list of PVPedidoFragment instances, and Count and GetItem
 * read that list, so pages must be added before the pager asks for them. The constructor first
 * removes every fragment the FragmentManager already holds.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using com.pelnedex.crm.fragments.pvpedido;

namespace com.pelnedex.crm.adapters.pvpedido
{
    public class PVPedidoPrincipalAdapter : FragmentPagerAdapter
    {
        private List<Android.Support.V4.App.Fragment> _fragmentList = new List<Android.Support.V4.App.Fragment>();
        public PVPedidoPrincipalAdapter(FragmentManager fm) : base(fm)
        {
            if (fm.Fragments != null && fm.Fragments.Count > 0)
            {
                var transaction = fm.BeginTransaction();
                // Iterates over a copy of the manager's fragment list and skips null entries.
                foreach (var fragment in new List<Android.Support.V4.App.Fragment>(fm.Fragments))
                {
                    if (fragment != null)
                        transaction.Remove(fragment);
                }
                // CommitNow applies the removals before the constructor returns.
                transaction.CommitNow();
            }
        }
        public override int Count
        {
            get
            {
                return _fragmentList.Count;
            }
        }

        public override Android.Support.V4.App.Fragment GetItem(int position)
        {
            return _fragmentList[position];
        }

        public void AddFragment(PVPedidoFragment pvPedidoFragment)
        {
            _fragmentList.Add(pvPedidoFragment);
        }

        public void AddFragmentView(Func<LayoutInflater, ViewGroup, Bundle, View> view)
        {
            _fragmentList.Add(new PVPedidoFragment());
        }
    }
}
