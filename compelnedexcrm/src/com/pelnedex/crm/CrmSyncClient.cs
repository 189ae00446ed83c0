using System.Collections.Generic;
using System.Globalization;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.enums;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm
{
    /// <summary>
    /// A parameter value of one record (IDOrigemDados) in a parameter group: the values kept only
    /// on the device are stored in the app's configuration table (CONFIGURACAO).
    /// </summary>
    public class ParametroValorEntidade
    {
        public long IDGrupoParametroValor { get; set; }
        public long IDParametro { get; set; }
        public long IDOrigemDados { get; set; }
        public string Valor { get; set; }

        internal static string Chave(long idGrupo, long idParametro, long idOrigemDados) =>
            string.Format(CultureInfo.InvariantCulture, "PARAMETROVALOR_{0}_{1}_{2}", idGrupo, idParametro, idOrigemDados);
    }

    /// <summary>
    /// The order's freight parameters: the branch's parameters (DCParametro) and the device's own
    /// parameter values.
    /// </summary>
    public class DBParametroValorProvider
    {
        public const string PARAM_PESO_MAXIMO_PADRAO_CARGA_PALETIZADA = "PVPEDIDO_PESO_MAXIMO_PADRAO_CARGA_PALETIZADA";
        public const string PARAM_VALOR_FRETE_MINIMO = "PVPEDIDO_VALOR_FRETE_MINIMO";

        /// <summary>Default distance (km) above which a load is palletized; 0 when not set.</summary>
        public float GetPesoMaximoPadraoCargaPaletizada()
        {
            return (float)(ConfiguracaoApp.Numero(PARAM_PESO_MAXIMO_PADRAO_CARGA_PALETIZADA) ?? 0d);
        }

        /// <summary>The least freight an order is charged; 0 when not set.</summary>
        public decimal GetValorFreteMinimo()
        {
            return (decimal)(ConfiguracaoApp.Numero(PARAM_VALOR_FRETE_MINIMO) ?? 0d);
        }

        /// <summary>The device's value of the parameter for the record; null when none is stored.</summary>
        public ParametroValorEntidade GetSelected(long idGrupoParametroValor, long idParametro, long idOrigemDados)
        {
            var configuracao = new ConfiguracoesBO().GetConfiguracao(ParametroValorEntidade.Chave(idGrupoParametroValor, idParametro, idOrigemDados));
            if (configuracao == null)
                return null;
            return new ParametroValorEntidade
            {
                IDGrupoParametroValor = idGrupoParametroValor,
                IDParametro = idParametro,
                IDOrigemDados = idOrigemDados,
                Valor = configuracao.Valor
            };
        }

        /// <summary>Stores the values on the device, replacing the stored value of the same record.</summary>
        public void InsertOrUpdateLocal(List<ParametroValorEntidade> valores)
        {
            var bo = new ConfiguracoesBO();
            foreach (var valor in valores)
            {
                var chave = ParametroValorEntidade.Chave(valor.IDGrupoParametroValor, valor.IDParametro, valor.IDOrigemDados);
                var configuracao = bo.GetConfiguracao(chave) ?? new Configuracao { Chave = chave };
                configuracao.Valor = valor.Valor;
                bo.SalvarAsync(configuracao).GetAwaiter().GetResult();
            }
        }
    }

    /// <summary>The app's log (DCConsoleLog) for the order screens.</summary>
    public class CrmSyncLog
    {
        public void GerarLog(SeverityLevelEnum nivel, string mensagem)
        {
            DCConsoleLog.Log(nivel + ": " + mensagem);
        }
    }

    /// <summary>The order screens' access to parameter values and to the log.</summary>
    public class CrmSyncClient
    {
        public DBParametroValorProvider DBParametroValorProvider { get; } = new DBParametroValorProvider();
        public CrmSyncLog Log { get; } = new CrmSyncLog();
    }
}
