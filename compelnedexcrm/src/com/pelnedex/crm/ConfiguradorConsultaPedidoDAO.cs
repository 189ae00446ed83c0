using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm
{
    /// <summary>A branch that consults orders under an order-consultation configurator.</summary>
    public class FilialConfiguradorConsultaPedidoDAO
    {
        public long IDConfiguradorConsultaPedido { get; set; }
        public long IDFilial { get; set; }
        /// <summary>The branch, with the point of its place.</summary>
        public Filial FilialEntidade { get; set; }
    }

    /// <summary>
    /// The order-consultation configurators of the negotiation types: each one is consulted from
    /// the logged-in branch.
    /// </summary>
    public class ConfiguradorConsultaPedidoDAO
    {
        private readonly ITransactionDB TransactionDB;

        public ConfiguradorConsultaPedidoDAO(ITransactionDB TransactionDB = null)
        {
            this.TransactionDB = TransactionDB;
        }

        /// <summary>The first branch record the filter accepts, with its branch loaded; null when none.</summary>
        public async Task<T> SelectAsync<T>(Func<T, bool> filtro) where T : FilialConfiguradorConsultaPedidoDAO, new()
        {
            var idFilial = MobileContext.Instance.getIdFilial();
            List<long> configuradores;
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = "SELECT DISTINCT IDCONFIGURADORCONSULTAPEDIDO FROM PVCONFIGURADORTIPONEGOCIACAO";
                configuradores = await oSQL.OpenAsync<long>();
            }

            var registro = configuradores?.Select(id => new T { IDConfiguradorConsultaPedido = id, IDFilial = idFilial }).FirstOrDefault(filtro);
            if (registro == null)
                return null;

            registro.FilialEntidade = await new FilialDAO(TransactionDB).GetAsync(registro.IDFilial);
            if (registro.FilialEntidade != null)
                registro.FilialEntidade.PontoLocalizacao = (await new LocalDAO(TransactionDB).GetLocalDaFilialAsync(registro.IDFilial))?.PontoLocalizacao;
            return registro;
        }
    }
}
