using System;
using System.Globalization;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;

namespace com.pelnedex.crm
{
    /// <summary>
    /// The app's settings the order closing reads for the freight distance: who the user is for
    /// the order (representative or not), where the map base comes from and the distances and
    /// tables it uses. Each one is a branch parameter (DCParametro); a parameter that is not set
    /// leaves its setting empty.
    /// </summary>
    public class ConfiguracaoApp
    {
        public const string PARAM_PERFIL_PEDIDO = "PVPEDIDO_PERFIL_CLIENTEFUNCIONARIOCOLABORADOR";
        public const string PARAM_PESQUISA_MAPA_BASE = "PVPEDIDO_PESQUISA_MAPA_BASE";
        public const string PARAM_CEP_CIDADE_MAPA_BASE = "PVPEDIDO_CEP_CIDADE_MAPA_BASE";
        public const string PARAM_IBGE_CIDADE_MAPA_BASE = "PVPEDIDO_IBGE_CIDADE_MAPA_BASE";
        public const string PARAM_DISTANCIA_KM = "PVPEDIDO_DISTANCIA_KM_CARGA_PALETIZADA";
        public const string PARAM_TABELA_PRECO_FRETE_USADA = "PVPEDIDO_TABELA_PRECO_FRETE_USADA";
        public const string PARAM_RAIO_METROS_VALIDACAO = "PVPEDIDO_RAIO_METROS_VALIDACAO";

        public PVOrcamentoRepresentanteEnum? ClienteFuncionarioColaboradorEnum { get; set; }
        public EnumPesquisaMapaBase? PesquisaMapaBase { get; set; }
        /// <summary>Postal code of the city the map base is searched from.</summary>
        public string CidadePesquisaMapaBase { get; set; }
        /// <summary>IBGE code of the city the map base is searched from.</summary>
        public int? IBGECidadeMapaBase { get; set; }
        /// <summary>Representatives' distance (km) above which a load is palletized.</summary>
        public float? DistanciaKm { get; set; }
        public EnumTabelaDePrecoFreteUsada? TabelaDePrecoFreteUsada { get; set; }
        public double? RaioMetrosValidacao { get; set; }

        /// <summary>Reads the settings from the logged-in branch's parameters.</summary>
        public static ConfiguracaoApp Ler()
        {
            return new ConfiguracaoApp
            {
                ClienteFuncionarioColaboradorEnum = Enumerado<PVOrcamentoRepresentanteEnum>(PARAM_PERFIL_PEDIDO),
                PesquisaMapaBase = Enumerado<EnumPesquisaMapaBase>(PARAM_PESQUISA_MAPA_BASE),
                CidadePesquisaMapaBase = Valor(PARAM_CEP_CIDADE_MAPA_BASE),
                IBGECidadeMapaBase = int.TryParse(Valor(PARAM_IBGE_CIDADE_MAPA_BASE), out int ibge) ? ibge : (int?)null,
                DistanciaKm = Numero(PARAM_DISTANCIA_KM) is double km ? (float)km : (float?)null,
                TabelaDePrecoFreteUsada = Enumerado<EnumTabelaDePrecoFreteUsada>(PARAM_TABELA_PRECO_FRETE_USADA),
                RaioMetrosValidacao = Numero(PARAM_RAIO_METROS_VALIDACAO),
            };
        }

        internal static string Valor(string nome)
        {
            var valor = DCParametro.getParameterValue(nome, null, false);
            return string.IsNullOrWhiteSpace(valor) ? null : valor.Trim();
        }

        internal static double? Numero(string nome)
        {
            return double.TryParse(Valor(nome)?.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double numero) ? numero : (double?)null;
        }

        /// <summary>The enum member whose number the parameter holds; null when unset or unknown.</summary>
        internal static T? Enumerado<T>(string nome) where T : struct, Enum
        {
            return int.TryParse(Valor(nome), out int numero) && Enum.IsDefined(typeof(T), numero) ? (T)(object)numero : (T?)null;
        }
    }

    /// <summary>The general settings that depend on the order's branch.</summary>
    public class ConfiguracaoGeralApp
    {
        public const string PARAM_PRESTAR_CLASSIFICAR_ENTREGAS = "PVPEDIDO_TOKEN_PRESTAR_CLASSIFICAR_ENTREGAS";

        /// <summary>Active when the branch classifies deliveries by distance.</summary>
        public FlagStatusPresenca FlagTokenPrestarClassificarEntregas { get; set; }
    }

    /// <summary>Reads the app settings (see ConfiguracaoApp).</summary>
    public class ConfiguracaoAppBO
    {
        public ConfiguracaoAppBO(ITransactionDB TransactionDB = null)
        {
        }

        public Task<ConfiguracaoApp> GetAsync()
        {
            return Task.Run(() => ConfiguracaoApp.Ler());
        }
    }

    /// <summary>Access to the app's settings and logged-in user for the order screens.</summary>
    public static class EnumUtilServico
    {
        public static ConfiguracaoApp GetConfiguracaoApp()
        {
            return ConfiguracaoApp.Ler();
        }

        /// <summary>
        /// The settings of the order's branch (the logged-in branch when the order has none):
        /// the delivery classification is active when its parameter is "1".
        /// </summary>
        public static ConfiguracaoGeralApp GetConfiguracaoGeralAppEntidade(PVPedido pvPedido)
        {
            var valor = DCParametro.getParameterValue(ConfiguracaoGeralApp.PARAM_PRESTAR_CLASSIFICAR_ENTREGAS, pvPedido?.IDFilial, false);
            return new ConfiguracaoGeralApp
            {
                FlagTokenPrestarClassificarEntregas = "1".Equals(valor?.Trim()) ? FlagStatusPresenca.Ativo : FlagStatusPresenca.Inativo
            };
        }

        public static Usuario GetUsuarioLogado()
        {
            return Contexto.Instance.Usuario;
        }
    }
}
