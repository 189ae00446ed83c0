/*
 * Shows the items of the current order (RegraPedido.pedido) with their formatted total, and sends
 * the user to the screens that add or edit items. PreencheListItens reloads listItemPedido from
 * ItemPedidoRepository by order id, passes it through RegraPedido.recuperaItemPedido, and writes
 * the result back into the shared order before binding ItemAdapter. The AdicionarMultiProdutos
 * permission decides where both adding and editing go: a multi-product screen, or
 * PedidoItensActivity, which for adding is reached only after a maximum item count check. The
 * intentItemAberta flag blocks further menu actions while the multi-product screen opened with
 * request code 1 is pending. Each return refills the list while the order stays editable.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using com.pelnedex.crm.domain;
using com.pelnedex.crm.adapters.pedido;
using Android.Views;
using System;
using System.Linq;
using System.Text;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.activities.pedido;
using Android.Content.PM;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using Newtonsoft.Json;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.pedido
{
    [Activity(Label = "ConsultaItensActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class ConsultaItensActivity : CRMActivity
    {
        /// <summary>
        /// Set when ConsultaPedidoMultiProdutosActivity is launched with request code 1 and cleared
        /// in OnActivityResult for that code. While it is set, menu selections go straight to the
        /// base class with no action here.
        /// </summary>
        private bool intentItemAberta;
        TextView ovLBL_TotalItens { get { return this.FindViewById<TextView>(Resource.Id.LBL_TotalItens); } }
        ListView ovLV_Itens { get { return this.FindViewById<ListView>(Resource.Id.LV_Itens); } }
        LinearLayout ovEmpty { get { return this.FindViewById<LinearLayout>(Resource.Id.Empty); } }
        EditText ovTXT_TotalItens { get { return this.FindViewById<EditText>(Resource.Id.TXT_TotalItens); } }
        /// <summary>
        /// Looks up the current order's payment condition on each access. When none is found, the
        /// ?? makes the result true.
        /// </summary>
        private bool reprocessarPrecoBaseVencimentos
        {
            get
            {
                var condicaoPagamento = condicaoDePagamentoDAO.GetPorID(RegraPedido.pedido.idCondicaoPagamento);
				return condicaoPagamento?.ReprocessarPrecoBaseVencimentos ?? true;
            }
        }

        /// <summary>
        /// Checked anew on each access, with no caching here.
        /// </summary>
        public bool adicionarMultiProdutos
        {
            get
            {
                return DroidUtils.VerificaMenuPermissaoView(utils.enuns.DCPermissao.AdicionarMultiProdutos);
            }
        }

        PedidoFreteRepository pedidoFreteDAO = PedidoFreteRepository.Instance;
        ItemPedidoRepository itemPedidoDAO = ItemPedidoRepository.Instance;
        CondicaoDePagamentoRepository condicaoDePagamentoDAO = CondicaoDePagamentoRepository.Instance;
        /// <summary>
        /// Computed once, when the activity object is constructed, from
        /// RegraAtendimento.atendimento as it is at that moment.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        public ConsultaItensActivity() : base(Resource.String.consulta_itens, string.Empty) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.ConsultaItens);
            PreencheListItens();
            ovLV_Itens.ItemClick += OvLV_Itens_ItemClick;
        }

        protected override void OnResume()
        {
            base.OnResume();
            string cifrao = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Pedido)).CurrencySymbol;

            // The label becomes the total-items string followed by the trimmed currency symbol in
            // parentheses, for example "Total (US$)" when the symbol is "US$".
            ovLBL_TotalItens.Text = string.Format("{0} ({1})", Android.App.Application.Context.Resources.GetString(Resource.String.total_itens), cifrao.Trim());
        }
        private void OvLV_Itens_ItemClick(object sender, ListView.ItemClickEventArgs e)
        {
            // Converts the row at the clicked position to ItemPedido with Cast.
            var item = e.Parent.GetItemAtPosition(e.Position).Cast<ItemPedido>();
            editarItemPedido(item);
        }

        private void editarItemPedido(ItemPedido itemPedido, bool retirarAdicionalVencimento = false)
        {
            // Uses the same permission as adicionarMultiProdutos, evaluated on each click.
            if (DroidUtils.VerificaMenuPermissaoView(utils.enuns.DCPermissao.AdicionarMultiProdutos))
            {
                var produto = ProdutoRegras.GetByID(itemPedido.idProduto);

                var intent = new Android.Content.Intent(this, typeof(PedidoMultiProdutosActivity));
                intent.PutExtra("idItemPedido", itemPedido?.idItemPedido.ToString());
                intent.PutExtra("idProduto", itemPedido?.idProduto.ToString());
                // The product found by id is serialized to JSON with Json.NET and sent along with
                // both ids as strings.
                intent.PutExtra("produto", JsonConvert.SerializeObject(produto));

                DroidUtils.AbreActivity(intent, 0);
            }
            else
            {
                var intent = new Android.Content.Intent(this, typeof(PedidoItensActivity));
                intent.PutExtra("idItemPedido", itemPedido.idItemPedido.ToString());
                // OvLV_Itens_ItemClick calls this method without that argument, so false is sent
                // from there.
                intent.PutExtra("retirarAdicionalVencimento", retirarAdicionalVencimento);
                DroidUtils.AbreActivity(intent, 0);
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;
            MenuInflater.Inflate(Resource.Menu.menu_add, menu);
            // New is hidden when the order cannot be edited (checked with argument false) or when
            // retroactive attendance editing is not allowed.
            if (!RegraPedido.PedidoPodeSerEditado(false) || !permiteEditarAtendimentoRetroativo)
                menu.FindItem(Resource.Id.action_new).SetVisible(false);

            return base.OnCreateOptionsMenu(menu);

        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Stops a second multi-product screen from opening before the first one returns.
            if (intentItemAberta)
                return base.OnOptionsItemSelected(item);
            //Opções do Menu
            if (item.ItemId == Resource.Id.action_new)
            {
                if (adicionarMultiProdutos)
                {
                    var intent = new Android.Content.Intent(this, typeof(ConsultaPedidoMultiProdutosActivity));
                    StartActivityForResult(intent, 1);
                    intentItemAberta = true;
                }
                else
                {
                    //Valida Quantidade Máxima de Itens por Pedido
                    string txtConfigVlrQtdMaxItensPedido = new CRM.Regras.regras.ConfiguracoesBO(null).GetValorConfiguracao(CRM.DAO.utils.DCConfiguracao.PEDIDO_QUANTIDADEMAXIMAITENS);
                    // A missing setting becomes "0", and any value of 0 or less turns the limit
                    // off. With a setting of 30, an order that already has 30 items is blocked,
                    // while one with 29 lets the screen open. A non-numeric setting makes
                    // Convert.ToInt32 throw.
                    int vlrQtdMaxVencPedido = Convert.ToInt32(txtConfigVlrQtdMaxItensPedido == null ? "0" : txtConfigVlrQtdMaxItensPedido);

                    if (vlrQtdMaxVencPedido > 0 && RegraPedido.pedido.listItemPedido.Count >= vlrQtdMaxVencPedido)
                        DCUtils.MostraMensagem(string.Format("Quantidade máxima de itens atingida. Quantidade Máxima: {0} Itens por Pedido.", vlrQtdMaxVencPedido), DCMessagePosition.Bottom);
                    else
                    {
                        var intent = new Android.Content.Intent(this, typeof(PedidoItensActivity));
                        // Request code 1 here too, so the return clears intentItemAberta (not set
                        // on this path) and refills the list.
                        StartActivityForResult(intent, 1);
                    }    
                }
            }

            return base.OnOptionsItemSelected(item);
        }

        private void PreencheListItens()
        {
            // The repository result replaces the shared order's item list, and recuperaItemPedido
            // then post-processes it. Both steps write into RegraPedido.pedido, so other code
            // reading the order sees the reloaded items.
            RegraPedido.pedido.listItemPedido = itemPedidoDAO.GetPorIDPedido(RegraPedido.pedido.idPedido);
            RegraPedido.pedido.listItemPedido = RegraPedido.recuperaItemPedido(RegraPedido.pedido.listItemPedido, false);

            // The total is formatted with the order currency's formatter before the emptiness
            // check, so an empty order still shows a total.
            ovTXT_TotalItens.Text = string.Format(DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Pedido)), "{0:C}", RegraPedido.GetTotalItens(false));

            if (RegraPedido.pedido.listItemPedido != null && RegraPedido.pedido.listItemPedido.Count() > 0)
            {
                ovEmpty.Visibility = Android.Views.ViewStates.Gone;
                ovLV_Itens.Adapter = new ItemAdapter(this, RegraPedido.pedido.listItemPedido.ToList());
            }
            else
            {
                ovEmpty.Visibility = Android.Views.ViewStates.Visible;
            }
        }

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only request code 1 clears the flag. Edits opened with request code 0 leave it
            // unchanged.
            if (requestCode == 1)
                intentItemAberta = false;
            if (RegraPedido.PedidoPodeSerEditado())
                PreencheListItens();
        }
    }
}
