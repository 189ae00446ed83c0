using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.fragments;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// Items tab of the sales order (PVPedidoPrincipalActivity): lists the items of the order in
    /// PVPedidoController with PVPedidoItemAdapter (whose delete reloads the list through
    /// onEvent), shows their count and net total, and opens PVPedidoItemActivity on a row or, for
    /// a new item, on the add button. Out of view mode the add button is shown; the list reloads
    /// when the item screen returns.
    /// </summary>
    public class ConsultaPVPedidoItemFragment : CRMFragment, PVPedidoItemAdapter.EventListener
    {
        private View view;

        PVPedidoPrincipalActivity activity => (PVPedidoPrincipalActivity)newActivity;
        FormValidation fv => CRMActivity.fv;
        List<ItemForm> formElements;

        TableLayout ovTL_Parent => view.FindViewById<TableLayout>(Resource.Id.ovTL_ParentItens);
        ListView ovLV_Itens => view.FindViewById<ListView>(Resource.Id.ovLV_PVPedidoItens);
        Button ovBTN_AdicionarItem => view.FindViewById<Button>(Resource.Id.ovBTN_AdicionarItem);
        TextView ovTXT_QuantidadeItens => view.FindViewById<TextView>(Resource.Id.ovTXT_QuantidadeItens);
        TextView ovTXT_ValorTotalItens => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorTotalItens);
        LinearLayout empty => view.FindViewById<LinearLayout>(Resource.Id.empty);

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                // Inflated once, as the other order tabs, so the handlers are attached once.
                if (view == null)
                {
                    view = inflater.Inflate(Resource.Layout.fragment_consulta_pvpedido_item, container, false);

                    ovBTN_AdicionarItem.Click += (s, e) => OvBTN_AdicionarItem_Click();
                    ovLV_Itens.ItemClick += OvLV_Itens_ItemClick;

                    formElements = CRMActivity.el.ItensMenu(ovTL_Parent, PVPedidoController.ModoVisualizacao);
                    fv.PrepareValidation(formElements, PVPedidoController.ModoVisualizacao);
                }

                return view;
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem("Erro: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reloads the items of the order (with their products) from storage and shows them; the
        /// callback gets whether the list was filled.
        /// </summary>
        public async Task PreencheTela(Action<bool> callBack)
        {
            bool preencheu = false;
            try
            {
                ovBTN_AdicionarItem.Visibility = PVPedidoController.ModoVisualizacao ? ViewStates.Gone : ViewStates.Visible;

                if (PVPedidoController.pvPedido.IDPVPedido != -1)
                {
                    PVPedidoController.pvPedido.Itens = await new PVPedidoItemBO().GetListByPedidoAsync(PVPedidoController.pvPedido.IDPVPedido);
                    foreach (var item in PVPedidoController.pvPedido.Itens)
                        item.ProdutoEntidade ??= await new ProdutoBO().GetAsync(item.IDProduto);
                }

                await PreencheListView();
                preencheu = true;
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
            finally
            {
                callBack(preencheu);
            }
        }

        /// <summary>
        /// Shows the items already held by the order, with their count and net total.
        /// </summary>
        public async Task PreencheListView()
        {
            var itens = PVPedidoController.pvPedido.Itens ?? new List<PVPedidoItem>();
            var configuradorGeralDePedido = activity.ConfiguradorGeralDePedido ?? await new ConfiguradorGeralDePedidoBO().GetByIDGrupoEmpresarialAsync();
            int casasDecimais = DCConfiguracoesMonetarias.GetNumberFormatter().NumberDecimalDigits;

            var adapter = new PVPedidoItemAdapter(activity, new List<PVPedidoItem>(itens), configuradorGeralDePedido, false, this, casasDecimais);

            activity.RunOnUiThread(() =>
            {
                ovLV_Itens.Adapter = adapter;
                ovTXT_QuantidadeItens.Text = itens.Count.ToString();
                ovTXT_ValorTotalItens.Text = itens.Sum(x => x.ValorTotalLiquido).ToNumero(casasDecimais);
                empty.Visibility = itens.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
            });
        }

        public bool ValidateFormElements()
        {
            return fv.Validate(formElements);
        }

        /// <summary>
        /// Opens the item screen on a new item of the order.
        /// </summary>
        public void OvBTN_AdicionarItem_Click()
        {
            PVPedidoItemActivity.pvPedidoItem = new PVPedidoItem
            {
                IDPVPedidoItem = -1,
                IDPVPedido = PVPedidoController.pvPedido.IDPVPedido,
                PVPedidoEntidade = PVPedidoController.pvPedido
            };
            StartActivityForResult(new Intent(activity, typeof(PVPedidoItemActivity)), 0);
        }

        private void OvLV_Itens_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            PVPedidoItemActivity.pvPedidoItem = PVPedidoController.pvPedido.Itens[e.Position];
            var intent = new Intent(activity, typeof(PVPedidoItemActivity));
            intent.PutExtra("DesativarCampos", PVPedidoController.ModoVisualizacao);
            StartActivityForResult(intent, 0);
        }

        public override async void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            await PreencheTela((preencheu) => { });
        }

        /// <summary>
        /// Called by the adapter after an item was deleted.
        /// </summary>
        public async Task onEvent(int data)
        {
            await PreencheTela((preencheu) => { });
        }
    }
}
