/*
 * Supplies the pages of a ViewPager, one per entry of the given list whose key matches the tab
 * category of at least one KPI allowed for the user's access profile. The constructor computes the
 * allowed KPIs and the filtered page list once, and Count, InstantiateItem and DestroyItem all
 * index into that filtered list. Each page inflates a layout with a caption from the entry's Valor
 * and a ListView of that category's KPIs sorted by title. When no entry matches, the hosting
 * activity is finished and a message is shown.
 */
using Android.Content;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using System;
using CRM.Entidades.entidades;
using CRM.DAO;
using CRM.Regras.regras;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.adapters.dashboard
{
    class DashboardPrincipalAdapter : PagerAdapter
    {
        private List<EntidadeGenerica> ContainerBuscaDashboard;
        private List<EntidadeGenerica> ListaCompleta;
        private List<KPI> KPis;
        private activities.dashboard.ConsultaDashboardPrincipalActivity context;

        public DashboardPrincipalAdapter(activities.dashboard.ConsultaDashboardPrincipalActivity context, List<EntidadeGenerica> list)
        {

            this.context = context;
            ListaCompleta = list;
            var KPIsDoUsuario = new KPIBO(null, null).GetKPisDoPerfilDeAcessoDoUsuario();
            // Keeps only prepared KPIs whose IDKPI appears among the user's profile KPIs.
            KPis = new KPIBO(null, null).PreparaKPIs(null, 0L, "", null).Where(x => KPIsDoUsuario.Select(y => y.IDKPI).Contains(x.IDKPI)).ToList();
            ContainerBuscaDashboard = new List<EntidadeGenerica>();

            foreach (EntidadeGenerica e in list)
            {
                foreach (KPI k in KPis)
                {
                    // Compares as text: category 3 becomes "3" after the int and long casts, so an
                    // entry whose Chave prints as "3" matches.
                    if (e.Chave.ToString() == ((long)(int)k.IDCategoriaAbas).ToString())
                    {
                        // An entry matching several KPIs is added once, keeping the input list's
                        // order.
                        if (!ContainerBuscaDashboard.Contains(e))
                        {
                            ContainerBuscaDashboard.Add(e);
                        }

                    }
                }
            }
            if (ContainerBuscaDashboard.Count == 0)
            {
                context.Finish();
                DCUtils.MostraMensagem(Drarator.Commom.TZ.MSG_NAOEXISTEMWIDGETSAEXIBIR());
            }

        }

        public override int Count => ContainerBuscaDashboard.Count;


        public override Java.Lang.Object InstantiateItem(ViewGroup convertView, int position)
        {
            // Chave goes through Convert.ToInt32, so it must be numeric for every page.
            var kPis = KPis.Where(x => (int)x.IDCategoriaAbas == Convert.ToInt32(ContainerBuscaDashboard[position].Chave)).ToList();
            var item = ContainerBuscaDashboard[position];
            View view = LayoutInflater.From(convertView.Context).Inflate(Resource.Layout.dashboard_page_home, convertView, false);
            ListView lvDashboard = view.FindViewById<ListView>(Resource.Id.lvDashboard);
            TextView txtLegendaMetaDados = view.FindViewById<TextView>(Resource.Id.txtLegendaMetaDados);

            // The total count of allowed KPIs is passed alongside this page's subset.
            lvDashboard.Adapter = new DashboardSecundarioAdapter(context, kPis.OrderBy(x => x.Titulo).ToList(), KPis.Count);

            if (ContainerBuscaDashboard != null && ContainerBuscaDashboard.Count > 0)
            {
                // The resolved text is written back into the shared entry, so later instantiations
                // of this page show it directly.
                if (item.Valor.ToString() == "{{NOMENCLATURA_PARCEIRO_GERAL}}")
                {
                    item.Valor = MobileContext.Instance.getNomenclaturaProdutor(context.Resources.GetString(Resource.String.title_produtores));
                    item.ValorString = MobileContext.Instance.getNomenclaturaProdutor(context.Resources.GetString(Resource.String.title_produtores));
                }
                txtLegendaMetaDados.Text = item.Valor.ToString();
            }

            // The inflated view itself is returned as the page key, which IsViewFromObject checks
            // by reference.
            convertView.AddView(view);
            return view;
        }

        public override void DestroyItem(View container, int position, Java.Lang.Object view)
        {
            var pager = container.JavaCast<ViewPager>();
            pager.RemoveView(view as View);
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object obj)
        {
            return view == obj;
        }
    }
}
