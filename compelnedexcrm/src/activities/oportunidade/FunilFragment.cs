using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.oportunidade;
using static com.pelnedex.crm.activities.oportunidade.ConsultaFunil;

namespace com.pelnedex.crm.activities.oportunidade
{
    /// <summary>
    /// One stage page of the funnel: the stage's opportunity boxes; a tap opens the opportunity.
    /// </summary>
    public class FunilFragment : Android.Support.V4.App.Fragment
    {
        private readonly List<itFunil> funis;
        private readonly ConsultaFunil context;

        public FunilFragment(List<itFunil> Funis, ConsultaFunil Context)
        {
            funis = Funis;
            context = Context;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var lista = new ListView(context);
            lista.Adapter = new ListFunilAdapter(context, funis);
            lista.ItemClick += (s, e) => context.AbreOportunidade(funis[e.Position]);
            return lista;
        }
    }
}
