/*
 * Shows reimbursement requests in a ViewPager, with one page per status filter. The first page,
 * keyed -1, shows every request, and six fixed statuses follow it. Each page inflates its own
 * ListView and fills it from the shared request list. That list is filtered by comparing each
 * request's Situacao with the page entry's ChaveInt. It then shows either the results row or the
 * no-results row. Tapping a request stores it on ReembolsoDespesasController and opens the details
 * activity.
 */
using Android.Content;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using CRM.Entidades;
using CRM.Entidades.container.SolicitacaoReembolsoDespesa;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using com.pelnedex.crm.com.pelnedex.crm.activities.reembolsoDespesas;
using com.pelnedex.crm.utils;
using System.Collections.Generic;
using System.Linq;
using Drarator.Commom;

namespace com.pelnedex.crm.adapters.ReembolsoDespesas
{
    class ReembolsoDespesasListagemPrincipalAdapter : PagerAdapter
    {
        ReembolsoDespesasListagemActivity contexto;

        /// <summary>
        /// Full, unfiltered list shared by every page. Pages filter from it on demand instead of
        /// holding their own copies.
        /// </summary>
        List<ContainerListagemSolicitacaoReembolso> Lista;

        /// <summary>
        /// Position in this list is the ViewPager page index, so the order of the Add calls below
        /// sets the tab order and Count.
        /// </summary>
        public List<EntidadeGenerica> Situacoes = new List<EntidadeGenerica>();


        public ReembolsoDespesasListagemPrincipalAdapter(ReembolsoDespesasListagemActivity _contexto, List<ContainerListagemSolicitacaoReembolso> _list)
        {
            contexto = _contexto;
            Lista = _list;
            this.Situacoes.Clear();
            // Sentinel "all" entry with ChaveInt -1. InstantiateItem treats -1 as "no filter" and
            // passes Lista through unchanged.
            Situacoes.Add(new EntidadeGenerica() { Chave = -1 , ChaveInt = -1 , ValorString = TZ.TXT_TODOS() });
            // The page filter compares each request's Situacao with the ChaveInt of the entry
            // added here.
            Situacoes.Add(CRM.Entidades.DCUtils.GetEnum( SolicitacaoReembolsoSituacao.PACF));
            Situacoes.Add(CRM.Entidades.DCUtils.GetEnum(SolicitacaoReembolsoSituacao.APMT));
            Situacoes.Add(CRM.Entidades.DCUtils.GetEnum( SolicitacaoReembolsoSituacao.CNTA));
            Situacoes.Add(CRM.Entidades.DCUtils.GetEnum(SolicitacaoReembolsoSituacao.RLP));
            Situacoes.Add(CRM.Entidades.DCUtils.GetEnum(SolicitacaoReembolsoSituacao.PAGO));
            Situacoes.Add(CRM.Entidades.DCUtils.GetEnum(SolicitacaoReembolsoSituacao.RPVO));
        }

        /// <summary>
        /// Seven pages, because the constructor always adds the sentinel plus six statuses.
        /// </summary>
        public override int Count
        {
            get { return Situacoes.Count; }
        }


        /// <summary>
        /// The page view is inflated with attachToRoot false and then added by hand. The view
        /// itself is returned as the page key, which IsViewFromObject and DestroyItem rely on.
        /// </summary>
        public override Java.Lang.Object InstantiateItem(ViewGroup convertView, int position)
        {
            View view = LayoutInflater.From(convertView.Context).Inflate(Resource.Layout.reembolso_despesas_listagem_frame_adapter, convertView, false);

            if (Situacoes != null && Situacoes.Count > 0)
            {
                EntidadeGenerica _Situacao = Situacoes[position];

                TableRow _lvSemRes = view.FindViewById<TableRow>(Resource.Id.listagem_reembolso_todos_trn_sem_resultados);
                ListView ovLV_Listagem = view.FindViewById<ListView>(Resource.Id.listagem_reembolso_todos_lst);
                TableRow _lvComRes = view.FindViewById<TableRow>(Resource.Id.listagem_reembolso_todos_trn_com_resultados);

                // Example: position 0 holds ChaveInt -1 and gets Lista itself. Position 2 holds
                // the APMT entry and gets only the requests whose Situacao equals that entry's
                // ChaveInt, possibly an empty list.
                List<ContainerListagemSolicitacaoReembolso> _listagem = _Situacao.ChaveInt == -1 ? Lista : Lista.Where(x => x.Situacao == _Situacao.ChaveInt).ToList();

                // The two rows are toggled as a pair, so that exactly one of them is visible for
                // the page.
                if (_lvComRes != null) {
                    if (_listagem != null && _listagem.Count > 0)
                    {
                        _lvComRes.Visibility = Android.Views.ViewStates.Visible;
                        _lvSemRes.Visibility = Android.Views.ViewStates.Gone;
                    }
                    else
                    {
                        _lvSemRes.Visibility = Android.Views.ViewStates.Visible;
                        _lvComRes.Visibility = Android.Views.ViewStates.Gone;
                    }
                }

                ovLV_Listagem.Adapter = new ReembolsoDespesasListagemAdapter(contexto, _listagem);

                ovLV_Listagem.ItemClick += ovLV_Listagem_ItemClick;
            }

            convertView.AddView(view);

            return view;
        }




        /// <summary>
        /// The clicked row is read back through the ListView's own adapter at the clicked position
        /// and cast to the container type. It is kept in a static field before the details activity
        /// is started, with 2 passed to DroidUtils.AbreActivity.
        /// </summary>
        private void ovLV_Listagem_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ReembolsoDespesasController.SolicitacaoSelecionada = ObjectTypeHelper.Cast<ContainerListagemSolicitacaoReembolso>(e.Parent.GetItemAtPosition(e.Position));
            DroidUtils.AbreActivity(new Intent(contexto, typeof(ReembolsoDespesasDadosPrincipaisActivity)), 2);
        }

        /// <summary>
        /// The object passed in is the view returned by InstantiateItem, so removing it from the
        /// pager discards that page.
        /// </summary>
        public override void DestroyItem(View container, int position, Java.Lang.Object view)
        {
            (container.JavaCast<ViewPager>()).RemoveView(view as View);
        }

        /// <summary>
        /// Identity comparison works because InstantiateItem uses the inflated view as its own key.
        /// </summary>
        public override bool IsViewFromObject(View view, Java.Lang.Object obj)
        {
            return view == obj;
        }

        /// <summary>
        /// The tab title is the status text at that position, so page 0 shows the "all" label.
        /// </summary>
        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            return new Java.Lang.String(Situacoes[position].ValorString);
        }
    }
}
