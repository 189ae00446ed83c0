using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// The item screen's state and helpers that its built pieces share: the configurator
    /// limits, the commission being worked out, delivery data, the crop-plan selection and the
    /// small recalculations of values shown on screen.
    /// </summary>
    public partial class PVPedidoItemActivity
    {
        /// <summary>The order being edited (the controller's).</summary>
        PVPedido pvPedido => PVPedidoController.pvPedido;

        /// <summary>The item rules (the screen's shared instance).</summary>
        PVPedidoItemBO pvPedidoItemBO => PVPedidoItemBO;

        /// <summary>The order controller, for its instance helpers.</summary>
        readonly PVPedidoController pvPedidoController = new PVPedidoController();

        /// <summary>Configurator limits for the item (none configured until a lookup sets them).</summary>
        ContainerBuscaConfiguradorPorPrioridade1Retorno containerBuscaConfiguradorPorPrioridade1RetornoEntidade = new ContainerBuscaConfiguradorPorPrioridade1Retorno();

        /// <summary>The commission percentage last worked out for the item.</summary>
        internal decimal? comissao;

        /// <summary>Which commission column applies by crop (0 = the general one).</summary>
        int indexPintaPorCultura = 0;

        /// <summary>Set while the item total is being rounded to cents, so the commission
        /// percentage is not applied again.</summary>
        bool totalizandoItemComCentavos = false;

        /// <summary>Set when the item's net total was kept from the gross total (two-currency deals).</summary>
        bool alterouTotalLiquidoDoItemEmContax2 = false;

        /// <summary>Freight is not worked out for the item (a bonus item with no net total).</summary>
        bool calculoFreteDesabilitado = false;

        /// <summary>ICMS percentage of the item's product in this order.</summary>
        decimal? pereccIcms;

        /// <summary>Who pays the documentary transfer: the selector entry (1 = client).</summary>
        EntidadeGenerica PagadorTransferenciaDocumental = new EntidadeGenerica { Chave = 1, ChaveString = "1", Valor = "Cliente" };

        /// <summary>Server module variables of the order type (flag name to value).</summary>
        Dictionary<string, string> variaveisModuloServer = new Dictionary<string, string>();

        /// <summary>Values handed to the screens this one opens.</summary>
        Dictionary<string, object> globalValues = new Dictionary<string, object>();

        #region Informações de entrega
        ContainerLocalizacaoEntrega MinhaLocalizacaoAtual;
        PVPrevisaoEntregaDesdobramento PrevisaoEntregaItem;
        long? IDPontoDeEntrega;
        string DescricaoPontoEntrega;
        ContainerLocalizacaoEntrega ErpLocalizacao;
        PVEntregaParametro pvEntregaParametro = new PVEntregaBO().GetParametro();
        #endregion

        /// <summary>
        /// A crop-plan origin chosen for the item's season: the season is read and shown.
        /// </summary>
        void ovTXT_Safra_SelectedEvent(object sender, EventArgs e)
        {
            if (sender is CRM.Entidades.wrappers.PlanoDeInsumo plano && plano.IDSafra != null)
            {
                safra = new SafraBO().Get(plano.IDSafra.Value);
                ovTXT_Safra.Text = safra?.Descricao;
            }
        }

        /// <summary>
        /// A crop-plan origin chosen for the item's crop: the crop is read and shown, and the
        /// season (listed by crop) is cleared.
        /// </summary>
        void ovTXT_Cultura_SelectedEvent(object sender, EventArgs e)
        {
            if (sender is CRM.Entidades.wrappers.PlanoDeInsumo plano && plano.IDCultura != null)
            {
                cultura = new CulturaBO().Get(plano.IDCultura.Value);
                ovTXT_Cultura.Text = cultura?.Descricao;
                safra = null;
                ovTXT_Safra.Text = string.Empty;
            }
        }

        /// <summary>
        /// The commission value of the item at the given net unit price: the commission
        /// percentage over the line total.
        /// </summary>
        async Task LiquidarPvPedidoItem(decimal valorUnitarioItem)
        {
            decimal quantidade = ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault();
            decimal total = valorUnitarioItem * quantidade;
            decimal percentualComissao = ovTXT_ComissaoPercentual.Text.ToDecimal().GetValueOrDefault();
            ovTXT_ValorComissao.Text = (total * percentualComissao / 100m).ToNumero(casasDecimais);
            await Task.CompletedTask;
        }

        /// <summary>
        /// Shows the unit price and the line total again from the item (quantity x net unit price).
        /// </summary>
        void RecarregarValorTotalUnitario()
        {
            decimal quantidade = ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault();
            decimal valorUnitario = pvPedidoItem?.ValorUnitarioLiquido ?? 0m;
            ovTXT_ValorUnitarioLiquidoItem.Text = valorUnitario.ToNumero(casasDecimais);
            valorTotalItem = valorUnitario * quantidade;
            ovTXT_ValorTotalItem.Text = valorTotalItem.ToNumero(casasDecimais);
        }

        /// <summary>
        /// The product's price in the table: the price of its item in the table (converted to the
        /// order's currency when the order is priced through an exchange table), cut to the
        /// configured decimal places when cortaValor. Without a table item there is no price.
        /// With atualizaEntidades the table item found becomes the screen's.
        /// </summary>
        decimal? TX_PRECO_PRODUTO(PVPedido pedido, ref PVTabelaPreco tabela, ref Produto produtoPreco, bool cortaValor, bool atualizaEntidades)
        {
            if (tabela == null || produtoPreco == null)
                return null;
            var itemTabela = new CRM.DAO.dao.PVTabelaPrecoItemDAO().GetVigentePorTabelaPrecoProduto(tabela.IDPVTabelaPreco, produtoPreco.IDProduto).FirstOrDefault();
            if (itemTabela?.Preco == null)
                return null;
            if (atualizaEntidades)
                pvTabelaPrecoItem = itemTabela;
            decimal preco = PVPedidoItemBO.MontarValorConvertido(pedido?.TabelaDeCambioItemEntidade, itemTabela.Preco.Value);
            return cortaValor ? Math.Truncate(preco * (decimal)Math.Pow(10, casasDecimais)) / (decimal)Math.Pow(10, casasDecimais) : preco;
        }

        /// <summary>
        /// Looks the product's price up in the chosen price table (BuscaPreco) and shows it: the
        /// base price the item's recalculation starts from, with the table item's discounts and
        /// quantity limits; a product just picked first gets its data on screen
        /// (PreencheDadosProduto). Without a product or a table nothing is looked up.
        /// </summary>
        internal async Task CarregaPrecoTabela()
        {
            if (produto == null || pvTabelaPreco == null)
                return;
            if (IDProdutoSelecionado != produto.IDProduto)
                await PreencheDadosProduto(produto.IDProduto);
            var preco = await BuscaPreco(pvTabelaPreco.IDPVTabelaPreco);
            TX_PRECO_PRODUTO(PVPedidoController.pvPedido, ref pvTabelaPreco, ref produto, false, true);
            containerBuscaPrecoPorPedidoOuContacaoRetorno = new ContainerBuscaPrecoPorPedidoOuContacaoRetorno
            {
                PrecoBase = PVPedidoItemBO.MontarValorConvertido(PVPedidoController.pvPedido?.TabelaDeCambioItemEntidade, preco.valorOriginalTabelaPreco ?? 0m),
                PercentualDescontoIncondicional = pvTabelaPrecoItem?.Descontoincondicional,
                PercentualDescontoComercial = pvTabelaPrecoItem?.DescontoComercial,
                Pontualidadecondicional = pvTabelaPrecoItem?.PontualidadeDesconto,
                QuantidadeMinimaItem = pvTabelaPrecoItem?.QuantidadeMinimaItem ?? 0m,
                QuantidadeMaximaItem = pvTabelaPrecoItem?.QuantidadeMaximaItem ?? 0m,
                IDPVTabelaPrecoItem = pvTabelaPrecoItem?.IDPVTabelaPrecoItem,
                TipoDescontoPadrao = pvTabelaPreco.TipoDescontoPadrao
            };
            PreencheValoresProduto();
        }

        /// <summary>
        /// The payment plan of the item, as the order's items hold it (null when none has it).
        /// </summary>
        PVPlanoDePagamento GetDadosDoPlanoPagamento(long IDPVPlanoPagamento)
        {
            return PVPedidoController.pvPedido.Itens?.Select(i => i.PVPlanoDePagamento).FirstOrDefault(p => p != null && p.IDPVPlanoDePagamento == IDPVPlanoPagamento);
        }

        /// <summary>
        /// The part of the campaign discount value passed on to the partner: the item's campaign
        /// pass-through percentage of it (0 without a campaign).
        /// </summary>
        decimal GetPorTipoParceiroValor(decimal? valorDesconto)
        {
            return (valorDesconto ?? 0m) * PercentualRepassePorTipoParceiro() / 100m;
        }

        /// <summary>
        /// The part of the campaign discount percentage that goes to the partner by partner type.
        /// </summary>
        decimal? GetPorTipoParceiroPorcentagem(decimal? percentualDesconto)
        {
            return percentualDesconto == null ? (decimal?)null : percentualDesconto.Value * PercentualRepassePorTipoParceiro() / 100m;
        }

        decimal PercentualRepassePorTipoParceiro()
        {
            if (pvCampanhaOferta == null)
                return 0m;
            return pvPedidoItem?.RepasseCampanhaOfertaPercentual ?? 0m;
        }

        /// <summary>
        /// Freight is no longer worked out for the item: its freight is cleared and the field
        /// locked.
        /// </summary>
        void DesabilitarCalculoFrete()
        {
            calculoFreteDesabilitado = true;
            pvPedidoItem.FreteValor = null;
            pvPedidoItem.FreteValorUnitarioCalculado = null;
            ovTXT_ValorFreteItem.Text = string.Empty;
            ovTXT_ValorFreteItem.Enabled = false;
        }

        /// <summary>
        /// Puts the item's product on the order's items that carry the same product without it
        /// (the order's summaries read the product from the items).
        /// </summary>
        void AssociarProdutoItemEntidadeAoPedido(Produto produtoItem)
        {
            if (produtoItem == null || PVPedidoController.pvPedido.Itens == null)
                return;
            foreach (var item in PVPedidoController.pvPedido.Itens.Where(i => i.IDProduto == produtoItem.IDProduto && i.ProdutoEntidade == null))
                item.ProdutoEntidade = produtoItem;
        }

        /// <summary>
        /// The item's freight: with calcularFrete (and freight not disabled), worked out again for
        /// per-unit freight; the value is shown in the freight field.
        /// </summary>
        async void CalcularValorFrete(bool calcularFrete)
        {
            try
            {
                if (calcularFrete && !calculoFreteDesabilitado)
                    await CalculaFrete();
                ovTXT_ValorFreteItem.Text = pvPedidoItem?.FreteValor?.ToNumero(casasDecimais) ?? string.Empty;
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }

        /// <summary>
        /// After a product is picked: its registrant (the product's maker) is shown in the
        /// product field's hint.
        /// </summary>
        void OvTXT_Produto_SelecionarRegistrato()
        {
            if (produto?.IDRegistrante != null)
                produto.RegistranteEntidade ??= new CRM.DAO.dao.RegistranteDAO().GetGeneric(produto.IDRegistrante.Value);
            ovTXT_Produto.Hint = produto?.RegistranteEntidade?.Descricao ?? string.Empty;
        }

        /// <summary>
        /// Whether the seller may sell the product without a price table (the seller's setting).
        /// </summary>
        async Task<bool> PodeVenderProdutoSemPreco()
        {
            var usuario = await Task.Run(() => new UsuarioBO().Get(Contexto.Instance.IDUsuario));
            return (usuario?.Vendeprodutosempreco ?? 0m) == 1m;
        }

        /// <summary>
        /// Money fields are hidden when the user may not see values (OCULTAR_VALORES_MONETARIOS = 1).
        /// </summary>
        void OcultarValoresMonetarios()
        {
            if (!"1".Equals(DCParametro.getParameterValue("OCULTAR_VALORES_MONETARIOS", Contexto.Instance.IDFilial, true)))
                return;
            foreach (var linha in new View[] { ovTR_PrecoTabela, ovTR_ValorUnitarioItem, ovTR_ValorUnitarioLiquidoItem, ovTR_ValorTotalItem,
                                               ovTR_DescontoComercialPercentualValor, ovTR_ValorComissao, ovTR_ValorPremiacao })
            {
                if (linha != null)
                    linha.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Whether the order has an item of another product than the one on screen.
        /// </summary>
        bool ExisteProdutoDiferenteNoPedido()
        {
            return PVPedidoController.pvPedido.Itens?.Any(i => i.IDProduto != (produto?.IDProduto ?? 0)) ?? false;
        }

        /// <summary>
        /// The product's quota still available to the order: the quota released to the user in
        /// the order's business area less what the order's other items of the product take.
        /// </summary>
        async Task<decimal> BuscaCota()
        {
            if (produto == null)
                return 0m;
            var cotaDisponivel = await new CRM.DAO.dao.QuantidadeCotaDAO().GetValorProdutoByIDProdutoAsync(PVPedidoController.pvPedido.IDAreadenegocio ?? 0, produto.IDProduto);
            decimal.TryParse(cotaDisponivel?.COTADISPONIVEL, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decimal cota);
            decimal jaPedido = PVPedidoController.pvPedido.Itens?.Where(i => i.IDProduto == produto.IDProduto && i.IDPVPedidoItem != pvPedidoItem?.IDPVPedidoItem).Sum(i => i.Quantidade) ?? 0m;
            return Math.Max(0m, cota - jaPedido);
        }
    }
}
