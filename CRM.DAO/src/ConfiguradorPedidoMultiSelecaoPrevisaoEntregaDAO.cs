/*
 * Gives create, update, delete and list access to ConfiguradorPedidoMultiSelecaoPrevisaoEntrega
 * records that belong to one multi-selection configurator. Salvar and Excluir pass straight
 * through to SaveChanges and Remove on AbstractDAO. Both list variants get the same SELECT and
 * parameter from one private helper, then differ only in calling Open or OpenAsync. Each call
 * opens its own query object on the DAO's TransactionDB.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class ConfiguradorPedidoMultiSelecaoPrevisaoEntregaDAO : AbstractDAO<ConfiguradorPedidoMultiSelecaoPrevisaoEntrega>
    {
        public ConfiguradorPedidoMultiSelecaoPrevisaoEntregaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {
        }

        public void Salvar(ConfiguradorPedidoMultiSelecaoPrevisaoEntrega ConfiguradorPedidoMultiSelecaoPrevisaoEntrega)
        {
            this.SaveChanges(ConfiguradorPedidoMultiSelecaoPrevisaoEntrega);
        }

        public void Excluir(long IDConfiguradorPedidoMultiSelecaoPrevisaoEntrega)
        {
            this.Remove(IDConfiguradorPedidoMultiSelecaoPrevisaoEntrega);
        }

        public List<ConfiguradorPedidoMultiSelecaoPrevisaoEntrega> GetListConfiguradorPedidoMultiSelecaoPrevisaoEntrega(long IDConfiguradorPedidoMultiSelecao)
        {
            // The query object is disposed as soon as Open returns, so the result list is the only
            // thing that outlives this method.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListConfiguradorPedidoMultiSelecaoPrevisaoEntrega(IDConfiguradorPedidoMultiSelecao, oSQL);
                return oSQL.Open<ConfiguradorPedidoMultiSelecaoPrevisaoEntrega>();
            }
        }

        public async Task<List<ConfiguradorPedidoMultiSelecaoPrevisaoEntrega>> GetListConfiguradorPedidoMultiSelecaoPrevisaoEntregaAsync(long IDConfiguradorPedidoMultiSelecao)
        {
            // The await inside the using block keeps the query undisposed until OpenAsync has
            // finished reading.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListConfiguradorPedidoMultiSelecaoPrevisaoEntrega(IDConfiguradorPedidoMultiSelecao, oSQL);
                return await oSQL.OpenAsync<ConfiguradorPedidoMultiSelecaoPrevisaoEntrega>();
            }
        }

        /// <summary>
        /// Keeping the SQL in one helper means the sync and async reads cannot drift apart in their
        /// filter or columns.
        /// </summary>
        private void PreparaSQLGetListConfiguradorPedidoMultiSelecaoPrevisaoEntrega(long IDConfiguradorPedidoMultiSelecao, ISQLQuery oSQL)
        {
            // CAI is the alias used both for the generated column list and for the FROM table, and
            // the two must stay the same.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("CAI")}
                               FROM CONFIGURADORPEDIDOMULTISELECAOPREVISAOENTREGA CAI
                               WHERE CAI.IDCONFIGURADORPEDIDOMULTISELECAO = @IDCONFIGURADORPEDIDOMULTISELECAO";

            // Binds the configurator ID to the @IDCONFIGURADORPEDIDOMULTISELECAO placeholder by
            // name rather than by string concatenation.
            oSQL.ParamByName["IDCONFIGURADORPEDIDOMULTISELECAO"] = IDConfiguradorPedidoMultiSelecao;
        }
    }
}
