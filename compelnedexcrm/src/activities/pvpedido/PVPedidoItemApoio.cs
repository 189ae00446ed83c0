using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Android.Text;
using Android.Widget;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// A business rule the item screen's price check broke; the screen shows its message.
    /// </summary>
    public class RegraViolationException : Exception
    {
        public RegraViolationException(string message) : base(message) { }
    }

    /// <summary>
    /// A business rule of the delivery lookups broken; the screen shows its message.
    /// </summary>
    public class BusinessException : Exception
    {
        public BusinessException(string message) : base(message) { }
    }

    /// <summary>
    /// Exceptions of the item screen's background work: logged, and shown to the user.
    /// </summary>
    public static class Server
    {
        public static void TratarException(Exception e)
        {
            DroidUtils.Loga(e.ToString());
            DroidUtils.MostraMensagem(e.Message);
        }
    }

    /// <summary>
    /// The app's settings the item screen reads (CONFIGURACOES, '1' = on).
    /// </summary>
    public class ConfigAppSingleton
    {
        private static ConfigAppSingleton Instancia;

        public ConfiguracoesApp Configuracoes { get; } = new ConfiguracoesApp();

        public static ConfigAppSingleton getInstance()
        {
            return Instancia ??= new ConfigAppSingleton();
        }

        public class ConfiguracoesApp
        {
            /// <summary>In two-currency deals the item's net value is kept when its price is typed.</summary>
            public bool ManterValorLiquidoDoItemEmContax2 =>
                "1".Equals(new ConfiguracoesDAO().GetValorConfiguracao("MANTER_VALOR_LIQUIDO_ITEM_CONTAX2"));
        }
    }

    /// <summary>
    /// How price-table items are searched: by table item, or by table.
    /// </summary>
    public enum KeysTabelasPrecosModoBusca
    {
        TabelaPreco = 0,
        TabelaPrecoItem = 1
    }

    /// <summary>
    /// Which validity a price/exchange table search takes: the current one or the one planned
    /// for a date.
    /// </summary>
    public enum KeysTabelasPrecosTipoFiltroBusca
    {
        VigenciaAtual = 0,
        VigenciaPrevista = 1
    }

    /// <summary>
    /// The services the item screen reaches by name.
    /// </summary>
    public static class ModuleProvider
    {
        public static TabelaDeCambioItemServico TabelaDeCambioItemService { get; } = new TabelaDeCambioItemServico();

        /// <summary>
        /// Exchange-table items of a currency.
        /// </summary>
        public class TabelaDeCambioItemServico
        {
            /// <summary>
            /// The currency's exchange-table items in force on the date (the planned validity)
            /// or today (the current one), latest first.
            /// </summary>
            public async Task<List<TabelaDeCambioItem>> GetAllTabelasDeCambioItemDoPedido(int IDMoeda, int ModoBusca, int TipoFiltro, DateTime Data, int ModoBuscaItem)
            {
                DateTime DataVigencia = TipoFiltro == (int)KeysTabelasPrecosTipoFiltroBusca.VigenciaPrevista ? Data.Date : DateTime.Today;
                return await new TabelaDeCambioItemDAO().GetListVigentesPorMoedaAsync(IDMoeda, DataVigencia);
            }
        }
    }

    /// <summary>
    /// PIS/COFINS of an order item: the parameters the rates depend on (the item's PIS and
    /// COFINS rates, the branch and the price table).
    /// </summary>
    public class PVPedidoPisCofinsBuilder
    {
        public Dictionary<string, object> GetParameterPisCofins(PVPedidoItem PVPedidoItem, PVPedido PVPedido, PVTabelaPreco PVTabelaPreco)
        {
            return new Dictionary<string, object>
            {
                ["PercentualPis"] = PVPedidoItem.PercentualPis,
                ["PercentualCofins"] = PVPedidoItem.PercentualCOFINS,
                ["IDFilial"] = PVPedido?.IDFilial,
                ["IDPVTabelaPreco"] = PVTabelaPreco?.IDPVTabelaPreco
            };
        }
    }

    /// <summary>
    /// Tax rules: the PIS and COFINS percentages from the builder's parameters (null when the
    /// product has none).
    /// </summary>
    public static class LegislacaoController
    {
        public static (decimal?, decimal?) CalculaPisCofins(Dictionary<string, object> Parametros)
        {
            decimal? Ler(string Chave) => Parametros != null && Parametros.TryGetValue(Chave, out var Valor) && Valor != null ? Convert.ToDecimal(Valor, CultureInfo.InvariantCulture) : (decimal?)null;
            return (Ler("PercentualPis"), Ler("PercentualCofins"));
        }
    }

    /// <summary>
    /// Keeps a numeric field to the given decimal places as it is typed ("n2" = thousands
    /// separators and two decimals when the field is left).
    /// </summary>
    public class CustomTextFormatter : Java.Lang.Object, ITextWatcher
    {
        private readonly EditText Campo;
        private readonly int CasasDecimais;
        private readonly string Formato;
        private bool Formatando;

        public CustomTextFormatter(EditText Campo, int CasasDecimais, string Formato)
        {
            this.Campo = Campo;
            this.CasasDecimais = CasasDecimais;
            this.Formato = Formato;
        }

        public void AfterTextChanged(IEditable s)
        {
            if (Formatando || s == null)
                return;
            string Texto = s.ToString();
            int Separador = Texto.LastIndexOfAny(new[] { ',', '.' });
            // Only the decimals beyond the allowed places are cut; the rest is left as typed.
            if (Separador >= 0 && Texto.Length - Separador - 1 > CasasDecimais)
            {
                Formatando = true;
                Campo.Text = Texto.Substring(0, Separador + 1 + CasasDecimais);
                Formatando = false;
            }
        }

        public void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after) { }

        public void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count) { }
    }

    /// <summary>
    /// What the commission calculation needs from the screen.
    /// </summary>
    public interface ISupportParameter
    {
        Agente Agente { get; }
        PVPedidoItem PVPedidoItem { get; }
        int IndiceCultura { get; }
    }

    /// <summary>
    /// The commission parameters of the app: the agent, the item and the crop column.
    /// </summary>
    public class ConfigAppSupportParameter : ISupportParameter
    {
        public Agente Agente { get; }
        public PVPedidoItem PVPedidoItem { get; }
        public int IndiceCultura { get; }

        public ConfigAppSupportParameter(Agente Agente, PVPedidoItem PVPedidoItem, int IndiceCultura)
        {
            this.Agente = Agente;
            this.PVPedidoItem = PVPedidoItem;
            this.IndiceCultura = IndiceCultura;
        }
    }

    /// <summary>
    /// A commission calculation asked for by the item screen.
    /// </summary>
    public class CalculaComissaoParameter
    {
        public PVPedidoItemActivity Tela { get; }
        public ISupportParameter Parametros { get; }
        public bool ValidaPrecoCusto { get; }

        public CalculaComissaoParameter(PVPedidoItemActivity Tela, ISupportParameter Parametros, bool validaPrecoCusto = false)
        {
            this.Tela = Tela;
            this.Parametros = Parametros;
            this.ValidaPrecoCusto = validaPrecoCusto;
        }
    }

    /// <summary>
    /// Outcome of a commission calculation.
    /// </summary>
    public class ResultadoCalculoComissao
    {
        public bool Error { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// The item's commission percentage: the order's commission percentage, else the one typed
    /// on the item. With ValidaPrecoCusto no commission is given on a net unit price below the
    /// item's unit cost. The result goes to the screen's commission.
    /// </summary>
    public class CalculoComissaoService
    {
        private readonly CalculaComissaoParameter Parametro;

        public CalculoComissaoService(CalculaComissaoParameter Parametro)
        {
            this.Parametro = Parametro;
        }

        public Task<ResultadoCalculoComissao> Execute()
        {
            var Item = Parametro.Parametros.PVPedidoItem;
            if (Item == null || Parametro.Parametros.Agente == null)
                return Task.FromResult(new ResultadoCalculoComissao { Error = true, Message = "Informe o agente e o item para calcular a comissão." });

            if (Parametro.ValidaPrecoCusto && Item.CustoUnitario != null && Item.ValorUnitarioLiquido < Item.CustoUnitario.Value)
                return Task.FromResult(new ResultadoCalculoComissao { Error = true, Message = "O valor unitário está abaixo do custo: a comissão não é calculada." });

            Parametro.Tela.comissao = PVPedidoController.pvPedido.ComissaoPercentual ?? Item.ComissaoPercentual ?? 0m;
            return Task.FromResult(new ResultadoCalculoComissao());
        }
    }
}

namespace Config.CRMMobile
{
    /// <summary>
    /// The mobile app's order settings (CONFIGURACOES): whether a product class must be chosen
    /// before the product (SOLICITA_SKUS_PRODUTOS = 1) and how the item's price table is
    /// suggested (REGRA_PVTABELAPRECO, by product or by class).
    /// </summary>
    public static class CRMMobile
    {
        public static bool SolicitaSKUsProdutos => "1".Equals(new ConfiguracoesDAO().GetValorConfiguracao("SOLICITA_SKUS_PRODUTOS"));

        public static TiposPVRegraTabelaPreco RegraPVTabelaPreco =>
            Enum.TryParse(new ConfiguracoesDAO().GetValorConfiguracao("REGRA_PVTABELAPRECO"), true, out TiposPVRegraTabelaPreco Regra) ? Regra : default;
    }
}
