/*
 * Holds the sales order that the order screens share, along with their mode flags and lookup
 * caches, in static members, so every screen reads and changes the same pvPedido. Three
 * configuration values are read on first use and cached in nullable backing fields.
 * PedidoFobComCobrancaFrete combines one of those cached values with the order's freight type and,
 * when a product is given, with the product's Industrializado flag. CalcularJuros rebuilds the
 * installment list from the order. It first adjusts due dates, then spreads the order total over
 * the installments, then adds interest. It needs pvPedido, its payment condition and its
 * configurator entity to be set first.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using CRM.Entidades.container;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.activities.pvpedido
{
    public partial class PVPedidoController
    {
        /// <summary>
        /// Static, so it outlives any one screen; replacing this instance changes what every method
        /// here reads.
        /// </summary>
        public static PVPedido pvPedido { get; set; } = new PVPedido();
        public static PVPedido pvPedidoAuxiliarEdicao { get; set; } = new PVPedido();
        public static ContainerVerificaConfiguracaoLimiteDeCredito containerVerificaConfiguracaoLimiteDeCredito { get; set; } = new ContainerVerificaConfiguracaoLimiteDeCredito();
        public static bool ModoVisualizacao { get; set; } = false;
        public static bool ModoSubstituicao { get; set; } = false;
        public static bool LiberaEdicaoItemSubstituicao { get; set; } = false;
        public static List<object> parametros { get; set; } = new List<object>();
        public static bool LiberaFinalizar { get; set; } = false;
        public static DateTime? DataBaseSelecionada { get; set; }
        public static int DiasAdicionadosDataBase { get; set; } = 0;
        /// <summary>
        /// Null means the parameter has not been read yet; after the first read the answer stays
        /// cached.
        /// </summary>
        private static bool? _VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB;

        public static List<Tuple<long, decimal>> ListaValorUnitarioLiquidoOportunidadeItens = null;
        public static long? IDFilialFaturamentoContexto { get; set; } = null;
        public static bool JaAcessouFechamento = false;
        /// <summary>
        /// Price lookups already made for the order, newest last; BuscaPreco of the item screen
        /// reuses (and removes) one made for the same price table.
        /// </summary>
        public static List<ContainerBuscaPrecoRetorno> listaContainerBuscaPrecoRetorno { get; set; }

        /// <summary>
        /// Values the item screen recorded as last changed; cleared when the price table changes.
        /// </summary>
        public static List<ContainerUltimaAlteracao> listUltimaAlteracao { get; set; } = new List<ContainerUltimaAlteracao>();

        /// <summary>
        /// The quota kind (grammage) the order's quota screens work with (0 = any).
        /// </summary>
        public static long IDCotaTipoGramatura { get; set; } = 0;

        /// <summary>
        /// The saved item being opened for editing (null for a new item).
        /// </summary>
        public static PVPedidoItem carregaItem { get; set; }

        /// <summary>
        /// Quotas of the product carried into a new item, for the quota screen to edit.
        /// </summary>
        public static List<ContainerCotaPedidoItem> listCotaParaOEditar { get; set; } = new List<ContainerCotaPedidoItem>();

        /// <summary>
        /// Quota movements to remove when the item is saved.
        /// </summary>
        public static List<long> listIDCotaRemover { get; set; } = new List<long>();

        /// <summary>
        /// Whether the order is priced by price table: it has a table, or some item uses one.
        /// </summary>
        public bool RetornaUsaTabela()
        {
            // A null pvPedido gives false, and a null Itens adds nothing. For example, with no
            // order-level table and the flag unset, a single item with IDPVTabelaPreco set still
            // makes this true.
            return pvPedido != null && (pvPedido.PVTabelaPreco != null || pvPedido.PeloMenosUmItemUsaTabelaPreco
                                        || (pvPedido.Itens?.Exists(i => i.IDPVTabelaPreco != null) ?? false));
        }

        public static bool VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB
        {
            get
            {
                if (!_VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB.HasValue)
                {
                    // Only the exact text "1" counts as true. The parameter is looked up for the
                    // branch current at the first call, and that branch's answer is kept for all
                    // later calls.
                    _VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB = "1".Equals(DCParametro.getParameterValue("VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB", MobileContext.Instance.getIdFilial(), false));
                }
                return _VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB.GetValueOrDefault();
            }
        }

        private static ConsiderarCasasDecimaisEnum? _ConsiderarCasasDecimais;
        private static ConsiderarCasasDecimaisEnum? _ConsiderarCasasDecimaisPercentual;

        public static ConsiderarCasasDecimaisEnum ConsiderarCasasDecimais {
            get {
                if (!_ConsiderarCasasDecimais.HasValue)
                {
                    var config = new ConfiguracoesBO().GetConfiguracao("CONFIG_MONETARIA_CONSIDERARCASASDECIMAIS_FORCADEVENDAS");
                    // A missing configuration or a null Valor falls back to "1". Text that is not
                    // numeric makes Convert.ToInt32 throw a FormatException, so nothing is cached
                    // in that case.
                    _ConsiderarCasasDecimais = (ConsiderarCasasDecimaisEnum)Convert.ToInt32(config?.Valor ?? "1");
                }
                return _ConsiderarCasasDecimais.GetValueOrDefault();
            }
        }

        public static ConsiderarCasasDecimaisEnum ConsiderarCasasDecimaisPercentual
        {
            get
            {
                if (!_ConsiderarCasasDecimaisPercentual.HasValue)
                {
                    // Works the same way as ConsiderarCasasDecimais, but with its own key and its
                    // own cache.
                    var config = new ConfiguracoesBO().GetConfiguracao("CONFIG_MONETARIA_CONSIDERARCASASDECIMAIS_FORCADEVENDAS_PERCENTUAL");
                    _ConsiderarCasasDecimaisPercentual = (ConsiderarCasasDecimaisEnum)Convert.ToInt32(config?.Valor ?? "1");
                }
                return _ConsiderarCasasDecimaisPercentual.GetValueOrDefault();
            }
        }

        /// <summary>
        /// For example, with the parameter on and the order FOB, a call with no product returns
        /// true. The same call with a product whose Industrializado is 0 returns false.
        /// </summary>
        public static bool PedidoFobComCobrancaFrete(Produto Produto = null, PVFreteTipo? pvFreteTipo = null)
        {
            // An explicit freight type overrides the order's. pvPedido is read only when
            // pvFreteTipo is null.
            var pedidoFreteFob = pvFreteTipo ?? pvPedido.PVFreteTipo;
            if (Produto == null)
            {
                return VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB && pedidoFreteFob == PVFreteTipo.FOB;
            }
            else
            {
                return VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB && pedidoFreteFob == PVFreteTipo.FOB && Produto.Industrializado == 1;
            }
        }

        public static async Task<List<PVPedidoParcela>> CalcularJuros(List<PVPedidoParcela> listPVPedidoParcela)
        {
            var pvPedidoParcelaBO = new PVPedidoParcelaBO();
            // Adjusts due dates and interest for the case of a payment condition with only one
            // installment. The order's payment condition is passed in alongside the list.
            listPVPedidoParcela = pvPedidoParcelaBO.AjustaVencimentoJurosParaApenasUmaParcela(new ContainerBuscaParcelaParam {Parcelas = listPVPedidoParcela,PVCondicaoPagamentoEntidade = pvPedido.PVCondicaoPagamentoEntidade}, listPVPedidoParcela);

            // Base dates count when the negotiation type is a machinery category that recalculates
            // installments, or when the payment condition computes interest by installment
            // composition.
            var consideraDataBase = (pvPedido.PVTipoDeNegociacaoEntidade != null 
                                        && pvPedido.PVTipoDeNegociacaoEntidade.CategoriaMaquinarios 
                                        && pvPedido.PVTipoDeNegociacaoEntidade.RecalculaParcela)
                                    || pvPedido?.PVCondicaoPagamentoEntidade?.ModalidadeDoCalculoDeJuros == ModalidadeDeCalculoDeJuros.ComposicaoParcela;

            // Freight is included only when the configurator always calculates it and some freight
            // value exists. For example, with a negotiated freight of 50 and ValorTotalComFrete of
            // 1050, the total used is 1050. If ValorTotalComFrete is null, the total becomes 0.
            var ValorTotalLiquido = pvPedido.PVConfiguradorTipoNegociacaoEntidade.UtilizaFreteTipo == PVUtilizaFreteTipo.SempreCalcula && (pvPedido.FreteValorCalculado != null || pvPedido.FreteValorNegociado != null) ? 
                pvPedido.ValorTotalComFrete??0 
                : pvPedido.ValorTotalLiquido;
            // Spreads that total over pvPedido.Parcelas, passing along whether base dates are
            // considered.
            listPVPedidoParcela = new BuscaParcelaBO().RecalculaValorParcelas(ValorTotalLiquido, pvPedido.Parcelas, consideraDataBase);

            // Interest is computed asynchronously from the whole order and the redistributed
            // installments.
            listPVPedidoParcela = await pvPedidoParcelaBO.CalculaJuros(pvPedido, listPVPedidoParcela);

            // Links every returned installment back to the shared order instance.
            listPVPedidoParcela.ForEach(p => p.PVPedidoEntidade = pvPedido);

            return listPVPedidoParcela;
        }
    }
}
