/*
 * Feeds a ViewPager with pages of follow-up results, each page holding a list bound through
 * FluxoDeAtividadeAcompanhamentoAdapter. In list mode there is a single page with the whole list.
 * Otherwise there is one page per IDSafra value, titled with that entry's Safra and listing only
 * the entries that share that IDSafra. Tapping an entry opens the stage screen for that follow-up,
 * passing its id and partner name.
 */
using CRM.Entidades.container;
using System.Collections.Generic;
using Android.Support.V4.View;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.activities.fluxodeatividadeacompanhamento;
using System.Linq;
using Android.Content;
using CRM.Entidades.enums;

namespace com.pelnedex.crm.adapters.fluxodeatividadeacompanhamento
{
    class FluxoDeAtividadeAcompanhamentoPrincipalAdapter : PagerAdapter
    {
        /// <summary>
        /// Holds one representative entry per page: the full list in list mode, or the first entry
        /// of each IDSafra group otherwise.
        /// </summary>
        List<ContainerBuscaFluxoDeAtividadeAcompanhamento> ContainerBuscaFluxoDeAtividadeAcompanhamento;
        List<ContainerBuscaFluxoDeAtividadeAcompanhamento> ListaCompleta;
        ConsultaFluxoDeAtividadeAcompanhamentoPrincipalActivity context;
        bool modoLista;

        public FluxoDeAtividadeAcompanhamentoPrincipalAdapter(ConsultaFluxoDeAtividadeAcompanhamentoPrincipalActivity context, List<ContainerBuscaFluxoDeAtividadeAcompanhamento> list, bool ModoLista = true)
        {
            this.context = context;
            this.ListaCompleta = list;
            this.modoLista = ModoLista;

            var ListaFinal = new List<ContainerBuscaFluxoDeAtividadeAcompanhamento>();
            // Example: entries with IDSafra 5, 5 and 7 give two representatives, the first entry
            // with 5 and the first with 7, and so two pages.
            if (!ModoLista)
            {
                foreach (var item in list.GroupBy(x => x.IDSafra).ToList())
                {
                    ListaFinal.Add(list.Where(x => x.IDSafra == item.Key).FirstOrDefault());
                }
            }
            else
            {
                ListaFinal = list;
            }

            this.ContainerBuscaFluxoDeAtividadeAcompanhamento = ListaFinal;
        }

        /// <summary>
        /// List mode always reports one page, even for an empty list. Grouped mode reports one page
        /// per distinct IDSafra.
        /// </summary>
        public override int Count
        {
            get
            {
                if (!modoLista)
                    return this.ContainerBuscaFluxoDeAtividadeAcompanhamento.Count;
                else
                    return 1;
            }
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup convertView, int position)
        {
            // The page is inflated with attachToRoot false and added to the container explicitly
            // below, because the pager expects InstantiateItem to add the page itself.
            var detailView = LayoutInflater.From(convertView.Context).Inflate(Resource.Layout.ListBuscaFluxoDeAtividadeAcompanhamento, convertView, false);

            // With no entries the page is still added, but empty: it gets no list adapter, heading
            // or click handler.
            if (this.ContainerBuscaFluxoDeAtividadeAcompanhamento != null && this.ContainerBuscaFluxoDeAtividadeAcompanhamento.Count > 0)
            {
                var item = this.ContainerBuscaFluxoDeAtividadeAcompanhamento[position];

                ListView ovLV_Listagem = detailView.FindViewById<ListView>(Resource.Id.ovLV_Listagem);
                TextView ovTXT_NomeFluxo = detailView.FindViewById<TextView>(Resource.Id.ovTXT_NomeFluxo);

                // The page contents are the full list in list mode, or only the entries that share
                // this page's IDSafra.
                ovLV_Listagem.Adapter = new global::com.pelnedex.crm.adapters.FluxoDeAtividadeAcompanhamento.FluxoDeAtividadeAcompanhamentoAdapter(context, modoLista ? this.ListaCompleta :
                ListaCompleta.Where(x => x.IDSafra == item.IDSafra).ToList());

                if (ListaCompleta != null && ListaCompleta.Count > 0)
                {
                    // Every page takes its heading from the first entry of the full list, not from
                    // the page's own entries.
                    ovTXT_NomeFluxo.Text = ListaCompleta[0].Fluxo;
                }
                ovLV_Listagem.ItemClick += ovLV_Listagem_ItemClick;

            }
            convertView.AddView(detailView);
            return detailView;
        }

        void ovLV_Listagem_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Reads the tapped entry back from the list view's adapter.
            var bean = e.Parent.GetItemAtPosition(e.Position).Cast<ContainerBuscaFluxoDeAtividadeAcompanhamento>();

            Intent activityAcompanhamentoAtividade = new Intent(context, typeof(FluxoDeAtividadeAcompanhamentoEtapaActivity));
            activityAcompanhamentoAtividade.PutExtra("IDFluxoDeAtividadeAcompanhamento", bean.IDfluxoDeAtividadeAcompanhamento);
            activityAcompanhamentoAtividade.PutExtra("NomeParceiro", bean.Parceiro);

            DroidUtils.AbreActivity(activityAcompanhamentoAtividade, 2);
        }

        public override void DestroyItem(View container, int position, Java.Lang.Object view)
        {
            // The object here is the page view that InstantiateItem returned, so it can be removed
            // directly.
            var TheView = view as View;
            container.JavaCast<ViewPager>().RemoveView(TheView);
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object obj)
        {
            // Pages are keyed by the view itself, which matches what InstantiateItem returns.
            return view == obj;
        }

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            // The title is the representative entry's Safra; in list mode the single page uses the
            // first entry's. It returns null when there are no entries.
            if (this.ContainerBuscaFluxoDeAtividadeAcompanhamento != null && this.ContainerBuscaFluxoDeAtividadeAcompanhamento.Count > 0)
            {
                return new Java.Lang.String(this.ContainerBuscaFluxoDeAtividadeAcompanhamento[position].Safra);
            }
            return null;
        }
    }
}
