using System;
using Android.OS;
using Android.Views;

namespace com.pelnedex.crm.activities.oportunidade
{
    /// <summary>
    /// A page of the opportunity pager (OportunidadeAdapter): shows the view its builder makes.
    /// </summary>
    public class OportunidadeFragment : Android.Support.V4.App.Fragment
    {
        private readonly Func<LayoutInflater, ViewGroup, Bundle, View> criaView;

        public OportunidadeFragment(Func<LayoutInflater, ViewGroup, Bundle, View> criaView)
        {
            this.criaView = criaView;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return criaView(inflater, container, savedInstanceState);
        }
    }

    /// <summary>
    /// The page OportunidadeAdapter.AddFragmentView makes from a view builder.
    /// </summary>
    public class FunilFragmentPredicator : OportunidadeFragment
    {
        public FunilFragmentPredicator(Func<LayoutInflater, ViewGroup, Bundle, View> view) : base(view)
        {
        }
    }
}
