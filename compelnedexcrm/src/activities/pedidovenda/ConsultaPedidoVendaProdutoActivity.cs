/*
 * Lists the items of the sales order held by the negotiation rule and lets the user add or edit
 * them in PedidoVendaProdutoActivity. OnCreate reads the price table, payment condition and due
 * date from the intent. PreencheListProduto then fetches the first page of items and keeps
 * fetching further pages to gather every item. It passes the full set to
 * CarregaRegrasCampanhaAsync, which primes the shared campaign object, and only then binds the
 * first page to the list. The add action can be hidden once the menu exists, when the order is
 * finalized or flagged for quota validation. Returning from the product screen repeats the whole
 * load.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.adapters.pedidovenda;
using com.pelnedex.crm.arquitetura.regras.pedidovenda;
using com.pelnedex.crm.arquitetura.repository.pedidovenda;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.domain.pedidovenda;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.interfacebo;
using CRM.Entidades.container;
using CRM_Mobile.Domain.com.pelnedex.cm.interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.activities.pedidovenda
{
    [Activity(Label = "ConsultaPedidoVendaProdutosActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]
    public class ConsultaPedidoVendaProdutoActivity : CRMActivity
    {
        /// <summary>
        /// First page of items only; the adapter is built from it.
        /// </summary>
        private List<ItemPedidoVenda> listItemPedidoVenda;
        /// <summary>
        /// Paging arguments. Element 0 is the row offset, shared with the endless adapter.
        /// </summary>
        private object[] parametros;
        private IListAdapter adapter;
        /// <summary>
        /// Stays 0 when the extra is absent, and is then forwarded as "0".
        /// </summary>
        private long IDTabelaPreco;
        private long IDCondicaoDePagamento;
        private DateTime? DataVencimento;

        private LinearLayout ovLL_Parent
        {
            get { return FindViewById<LinearLayout>(2131303923); }
        }

        private ListView ovLV_PedidoVendaProduto
        {
            get { return FindViewById<ListView>(2131301437); }
        }

        private LinearLayout empty
        {
            get { return FindViewById<LinearLayout>(2131303961); }
        }

        /// <summary>
        /// Static on RegraPedidoVendaProduto, so campaign state is shared with other screens using
        /// that rule. The constructor creates it when it is still null.
        /// </summary>
        private ICampanhaBO CampanhaBO
        {
            get
            {
                return RegraPedidoVendaProduto.CampanhaBO;
            }
        }

        public ConsultaPedidoVendaProdutoActivity() : base(2131558516, string.Empty, false, false)
        {
            if (RegraPedidoVendaProduto.CampanhaBO == null)
            {
                RegraPedidoVendaProduto.CampanhaBO = new CampanhaBOImpl();
            }
        }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.ConsultaPedidoVendaProdutoActivity);
            // Extras arrive as strings. Convert.ToInt64 throws on non-numeric text, while null or
            // empty extras are skipped.
            if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("idTabelaPreco")))
            {
                IDTabelaPreco = Convert.ToInt64(this.Intent.GetStringExtra("idTabelaPreco"));
            }

            if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("idCondicaoDePagamento")))
            {
                IDCondicaoDePagamento = Convert.ToInt64(this.Intent.GetStringExtra("idCondicaoDePagamento"));
            }

            if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("dataVencimento")))
            {
                // Convert.ToDateTime parses using the current culture.
                DataVencimento = Convert.ToDateTime(this.Intent.GetStringExtra("dataVencimento"));
            }

            SetProgressBarIndeterminateVisibility(true);
            await PreencheListProduto();

            SetProgressBarIndeterminateVisibility(false);

            ovLV_PedidoVendaProduto.ItemClick += OvLV_PedidoVendaProduto_ItemClick;

            // VerificaSeBloqueiaEdicao uses menuOption, so it is deferred until the menu has
            // loaded.
            this.executeAfterLoadMenu = () =>
            {
                VerificaSeBloqueiaEdicao();
            };
        }

        private void VerificaSeBloqueiaEdicao()
        {
            // Finalized orders and orders with ValidarCota equal to 1 lose the add item.
            if ((RegraPedidoVendaNegociacao.pedidoVenda?.finalizado ?? false) || (RegraPedidoVendaNegociacao.pedidoVenda.ValidarCota == 1))
            {
                menuOption.FindItem(Resource.Id.pedidoVenda_produto_menu_adicionar).SetVisible(false);
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            this.MenuInflater.Inflate(Resource.Menu.PedidoVenda_pedidoVenda, menu);
            // Shown at creation; VerificaSeBloqueiaEdicao may hide it afterwards.
            menu.FindItem(Resource.Id.pedidoVenda_produto_menu_adicionar).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Intent it = null;
            if (item.ItemId == Resource.Id.pedidoVenda_produto_menu_adicionar)
            {
                // Opened for a result so OnActivityResult reloads the items. The discount flag is
                // forwarded unchanged from this screen's intent.
                it = new Intent(this, typeof(PedidoVendaProdutoActivity));
                it.PutExtra("idTabelaPreco", IDTabelaPreco.ToString());
                it.PutExtra("idCondicaoDePagamento", IDCondicaoDePagamento.ToString());
                it.PutExtra("permiteaplicardescacres", this.Intent.GetStringExtra("permiteaplicardescacres"));
                this.StartActivityForResult(it, 0);
            }

            return base.OnOptionsItemSelected(item);
        }

        private void OvLV_PedidoVendaProduto_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Editing passes the item id plus the same table, condition and discount extras as
            // adding.
            var itempedido = ObjectTypeHelper.Cast<ItemPedidoVenda>(e.Parent.GetItemAtPosition(e.Position));

            Intent intent = new Intent(this, typeof(PedidoVendaProdutoActivity));
            intent.PutExtra("idItemPedidoVenda", itempedido.idItemPedidoVenda.ToString());
            intent.PutExtra("idTabelaPreco", IDTabelaPreco.ToString());
            intent.PutExtra("idCondicaoDePagamento", IDCondicaoDePagamento.ToString());
            intent.PutExtra("permiteaplicardescacres", this.Intent.GetStringExtra("permiteaplicardescacres"));
            DroidUtils.AbreActivity(intent);
        }

        /// <summary>
        /// Campaign rules are loaded from all pages of items before the list is shown. When
        /// more than 40 items exist, the endless adapter fetches pages of 50 for display.
        /// </summary>
        private async Task PreencheListProduto()
        {
            listItemPedidoVenda = await SelecionaRegistrosAsync();
            if (listItemPedidoVenda != null)
            {
                // Copies the list so the extra pages added below do not grow listItemPedidoVenda,
                // which stays the first page.
                var listaItensCampanha = new List<ItemPedidoVenda>(listItemPedidoVenda);
                var pagina = listItemPedidoVenda;
                // Keeps fetching while the last page was full, at offset equal to the count
                // gathered. For 120 items: 50, then offset 50 gives 50, then offset 100 gives 20
                // and the loop ends with 120. For exactly 100 items, one more fetch at offset 100
                // ends it.
                while (pagina != null && pagina.Count >= 50)
                {
                    pagina = await ItemPedidoVendaRepository.Instance.GetItemPedidoVendaAsync(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, default, listaItensCampanha.Count, 50);
                    if (pagina != null)
                        listaItensCampanha.AddRange(pagina);
                }

                // Awaited before binding, so the campaign object holds every item when the list
                // appears.
                await CarregaRegrasCampanhaAsync(listaItensCampanha, IDTabelaPreco, IDCondicaoDePagamento);

                adapter = new PedidoVendaProdutoAdapter(this, listItemPedidoVenda);
                if (listItemPedidoVenda.Count > 40)
                {
                    adapter = new InfinitoAdapterAsync<ItemPedidoVenda>(adapter, 50, SelecionaRegistrosAsync, parametros);
                }
                RunOnUiThread(() =>
                {
                    ovLV_PedidoVendaProduto.Adapter = adapter;
                    empty.Visibility = ovLV_PedidoVendaProduto.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                });
            }
        }

        protected async Task CarregaRegrasCampanhaAsync(List<ItemPedidoVenda> listItemPedidoVenda, long IDTabelaDePreco, long IDCondicaoDePagamento)
        {

            // All campaign lists are replaced and the campaign id is set to -1. This keeps data
            // from a previous load from mixing into this evaluation.
            CampanhaBO.IDCampanha = -1;
            CampanhaBO.ListaItensPedidoVendaCampanhaPadrao = new List<object>();
            CampanhaBO.ListaCampanhaProdutoSuperior = new List<object>();
            CampanhaBO.ListaCampanhaProdutoSuperiorComplementar = new List<object>();
            CampanhaBO.ListaCampanhaProdutoSuperiorQtdMin = new List<object>();
            CampanhaBO.ListaItensPedidoVendaCampanhaBayer = new List<object>();
            CampanhaBO.ProdutoGatilho = null;
            CampanhaBO.ListaFaixasDesconto = new List<object>();
            CampanhaBO.ListaProdutos = new List<object>();
            CampanhaBO.ListaItensPedidoVendaCampanhaCorteva = new List<object>();
            CampanhaBO.ListaRegrasDesconto = new List<object>();

            // Busca campanhas que estão com a mesma tabela de preço e codição de pagamento
            var ListaCampanha = await CampanhaBO.GetListCampanhaPorTabelaDePrecoECondicaoDePagamentoAsync(IDTabelaDePreco, IDCondicaoDePagamento);
            // With no campaign for this table and condition, the lists stay empty as reset above.
            if (ListaCampanha == null || ListaCampanha.Count == 0)
                return;

            foreach (var item in ListaCampanha)
            {
                var Campanha = (CRM.Entidades.entidades.Campanha)item;

                // Only the three handled campaign types add data; any other type is skipped.
                switch (Campanha.TipoCampanha)
                {
                    case CRM.Entidades.enums.TipoCampanha.CAMPANHA_PRODUTOS:
                        foreach (ItemPedidoVenda itemPedidov in listItemPedidoVenda)
                        {
                            
                            // Only items with a superior product count. For each one, the campaign
                            // id is looked up again by table and condition. The complementary list
                            // and minimum-quantity data are then loaded for that product and
                            // quantity, with 0 as the third argument.
                            if (itemPedidov.idProdutoSuperior != 0)
                            {
                                var IDCampanhaSuperior = await CampanhaBO.GetCampanhaCondicaoTabelaPrecoAsync(IDTabelaDePreco, IDCondicaoDePagamento);
                                await CampanhaBO.ListaItensCampanhaProdutoSuperior_ComplementarAsync(itemPedidov.idProdutoSuperior, itemPedidov.quantidade, 0, IDCampanhaSuperior);
                                await CampanhaBO.ItensCampanhaProdutoSuperiorQtdMinAsync();
                            }
                        }
                        break;
                    case CRM.Entidades.enums.TipoCampanha.CAMPANHA_PROMOCAO_BAYER:


                        //Carrega as regras da campanha
                        CampanhaBO.CarregaRegrasCampanhaBayer(Campanha);

                        // Every item of the order, fetched across all pages, is added with its
                        // product, superior product, campaign id and total value.
                        foreach (ItemPedidoVenda itemPedidov in listItemPedidoVenda)
                        {

                            //objeto com o id do produto e total do item do pedido
                            var ItemPedidoVenda = new ContainerItemPedidoVenda()
                            {
                                IDProduto = itemPedidov.idProduto,
                                IDProdutoSuperior = itemPedidov.idProdutoSuperior,
                                IDCampanha = Campanha.IDCampanha,
                                ValorTotal = itemPedidov.valorTotal

                            };

                            //Adiciona o registro na lista que ser usado no método da regra da campanha bayer
                            CampanhaBO.AdicionarItemListaItensPedidoVendaCampanhaBayer(ItemPedidoVenda);
                        }

                        break;
                    case CRM.Entidades.enums.TipoCampanha.CAMPANHA_CORTEVA:

                        await CampanhaBO.CarregaRegrasCampanhaCorteva(Campanha);

                        foreach (ItemPedidoVenda itemPedidov in listItemPedidoVenda)
                        {
                            // The quantity is converted to presentation units. 3 units with a
                            // presentation of 20 give 60. A missing product or a presentation of 0
                            // counts as 1, giving 3.
                            var quantidadeApresentacao = ProdutoRepository.Instance.GetPorID(itemPedidov.idProduto)?.quantidadeApresentacao ?? 1;

                            if (quantidadeApresentacao == 0)
                                quantidadeApresentacao = 1;

                            var ItemPedidoVenda = new ContainerItemPedidoVenda()
                            {
                                IDProduto = itemPedidov.idProduto,
                                IDProdutoSuperior = itemPedidov.idProdutoSuperior,
                                IDCampanha = Campanha.IDCampanha,
                                Quantidade = itemPedidov.quantidade * quantidadeApresentacao
                            };

                            CampanhaBO.AdicionarItemListaItensPedidoVendaCampanhaCorteva(ItemPedidoVenda);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Uses menuOption, so it needs the menu to be loaded.
        /// </summary>
        public void HabilitaOuDesabilitaComponentes(bool habilitar)
        {
            menuOption.FindItem(Resource.Id.pedidoVenda_produto_menu_adicionar).SetEnabled(habilitar);
            ovLV_PedidoVendaProduto.Enabled = habilitar;
        }

        private async Task<List<ItemPedidoVenda>> SelecionaRegistrosAsync(params object[] param)
        {
            // Empty arguments reset the offset to 0, and every full reload uses that. The endless
            // adapter supplies later offsets. Pages hold 50 items.
            if (param == null || param.Length == 0)
            {
                this.parametros = new object[] { 0 };
            }
            else
            {
                this.parametros = param;
            }

            return await ItemPedidoVendaRepository.Instance.GetItemPedidoVendaAsync(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, default, Convert.ToInt32(this.parametros[0]), 50);
        }

        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // The items and campaign data are reloaded before the base handler runs, for any
            // result code.
            await PreencheListProduto();
            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
