/*
 * Lists the products of an opportunity with their total quantity and total value. OnCreateView
 * inflates the layout once, links the list to its empty view and hooks item clicks. PreencheTela
 * calls PreencheListProdutos, which loads the product container for the host's IDOportunidade. It
 * fills the totals and installs an adapter, wrapping it for longer lists. A click on a product
 * stores it in the static DadosProduto and opens the product details activity.
 */
using Android.App;
using Android.Content;

using Android.OS;
using Android.Views;
using Android.Widget;
using global::com.pelnedex.crm.activities.oportunidade;
using global::com.pelnedex.crm.adapters.oportunidade;
using com.pelnedex.crm.fragments;
using com.pelnedex.crm.utils;
using CRM.Entidades;
using CRM.Entidades.container.VisualizarOportunidade;
using CRM.Regras.regras;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm
{
    namespace com.pelnedex.crm.fragments.oportunidade
    {
        [Activity(Label = "OportunidadeDadosProdutosEConcorrentesFragment")]
        public class OportunidadeDadosProdutosEConcorrentesFragment: CRMFragment
        {
            #region Attributes

            Android.Views.View view;

            /// <summary>
            /// Host activity from the base class's newActivity; the cast throws
            /// InvalidCastException under any other activity type.
            /// </summary>
            ConsultaOportunidadeVisualizarActivity activity => (ConsultaOportunidadeVisualizarActivity)newActivity;

            private ContainerDadosProdutos dadosProdutos;

            private List<ContainerDadosProdutosProduto> listProdutos;

            /// <summary>
            /// Static, so it is shared by all instances of this fragment and keeps its value after
            /// the fragment is gone. Each item click overwrites it.
            /// </summary>
            public static ContainerDadosProdutosProduto DadosProduto { get; set; }

            #endregion

            #region Components
            TextView ovTXT_Quantidade => view.FindViewById<TextView>(Resource.Id.ovTXT_Quantidade);
            TextView ovTXT_ValorTotal => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorTotal);
            ListView ovLV_Produtos => view.FindViewById<ListView>(Resource.Id.ovLV_Produtos);
            LinearLayout ovEmpty => view.FindViewById<LinearLayout>(Resource.Id.EmptyElement);


            #endregion



            public override void OnCreate(Bundle savedInstanceState)
            {
                base.OnCreate(savedInstanceState);
            }

            public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                if (view == null)
                {
                    view = inflater.Inflate(Resource.Layout.OportunidadeDadosProdutosEConcorrentesView, container, false);

                    // The list shows ovEmpty by itself when its adapter has no items.
                    this.ovLV_Produtos.EmptyView = ovEmpty;
                    this.ovLV_Produtos.ItemClick += OvLV_Produtos_ItemClick;
                }

                return view;
            }

            private void OvLV_Produtos_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
            {
                var intent = new Intent(activity, typeof(OportunidadeVisualizarDadosProdutosEConcorrentesActivity));
                // The clicked row's item is converted to the product container type before being
                // stored.
                var obj = e.Parent.GetItemAtPosition(e.Position).Cast<ContainerDadosProdutosProduto>();

                if (obj != null)
                {
                    OportunidadeDadosProdutosEConcorrentesFragment.DadosProduto = obj;
                }

                // The details activity is opened even when the conversion yields null; in that
                // case DadosProduto keeps its previous value.
                DroidUtils.AbreActivity(intent);

            }

            public async Task PreencheTela(Action<bool> callBack)
            {
                // Before OnCreateView has run nothing happens and callBack is never called.
                if (view != null)
                {
                    try
                    {
                        await PreencheListProdutos();
                        callBack(true);
                    }
                    catch (Exception ex)
                    {
                        DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                        callBack(false);
                    }
                }
            }

            private async Task PreencheListProdutos()
            {
                //Formata Monetariamente a partir da Configuração Mobile
                var configMonetaria = arquitetura.cm.geral.DCConfiguracoesMonetarias.GetNumberFormatter(true);

                dadosProdutos = await new VisualizarOportunidadeBO().GetContainerDadosProdutosAsync(activity.IDOportunidade);
                listProdutos = dadosProdutos.ListaProdutos;

                // A null product list leaves the totals and the list untouched, yet PreencheTela
                // still reports true.
                if (listProdutos != null)
                {
                    // The quantity comes from the container's QuantidadeTotal rather than being
                    // counted from the list.
                    ovTXT_Quantidade.Text = dadosProdutos.QuantidadeTotal.ToString();
                    // The total shown here is the sum of quantity times unit value. For example,
                    // 3 units at 10 and 1 unit at 5 show 35.
                    ovTXT_ValorTotal.Text = string.Format(configMonetaria, "{0:C}", dadosProdutos.ListaProdutos.Sum(x => x.QUANTIDADE * x.ValorUnitario));

                    IListAdapter adapter = new OportunidadeDadosProdutoAdapter(this.activity, listProdutos, configMonetaria);

                    // Lists of 41 or more products get the plain adapter wrapped in
                    // InfinitoAdapterAsync; 40 or fewer use it directly.
                    if (listProdutos.Count > 40)
                    {
                        adapter = new InfinitoAdapterAsync<ContainerDadosProdutosProduto>(adapter, 50);
                    }

                    this.activity.RunOnUiThread(() =>
                    {
                        this.ovLV_Produtos.Adapter = adapter;
                        // The empty element is shown only when the adapter has zero items. For
                        // example, an empty list gives Count 0 and the element becomes visible,
                        // while a null adapter or any item hides it.
                        this.ovEmpty.Visibility = (this.ovLV_Produtos.Adapter == null) || (this.ovLV_Produtos.Adapter.Count > 0) ? ViewStates.Gone : ViewStates.Visible;
                    });
                }
            }
        }
    }
}
