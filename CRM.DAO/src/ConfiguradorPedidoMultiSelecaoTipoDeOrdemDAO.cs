/*
 * Reads, saves and deletes ConfiguradorPedidoMultiSelecaoTipoDeOrdem records for a given
 * multi-selection configurator. Saving and deleting are single calls to AbstractDAO's SaveChanges
 * and Remove. Reading goes through one private helper that sets the SELECT and binds the
 * configurator ID. A blocking or awaitable open then runs it on a query object tied to the DAO's
 * TransactionDB.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class ConfiguradorPedidoMultiSelecaoTipoDeOrdemDAO : AbstractDAO<ConfiguradorPedidoMultiSelecaoTipoDeOrdem>
    {
        public ConfiguradorPedidoMultiSelecaoTipoDeOrdemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {
        }

        public void Salvar(ConfiguradorPedidoMultiSelecaoTipoDeOrdem ConfiguradorPedidoMultiSelecaoTipoDeOrdem)
        {
            this.SaveChanges(ConfiguradorPedidoMultiSelecaoTipoDeOrdem);
        }

        public void Excluir(long IDConfiguradorPedidoMultiSelecaoTipoDeOrdem)
        {
            this.Remove(IDConfiguradorPedidoMultiSelecaoTipoDeOrdem);
        }

        public List<ConfiguradorPedidoMultiSelecaoTipoDeOrdem> GetListConfiguradorPedidoMultiSelecaoTipoDeOrdem(long IDConfiguradorPedidoMultiSelecao)
        {
            // The using block releases the query object right after Open returns the mapped list.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListConfiguradorPedidoMultiSelecaoTipoDeOrdem(IDConfiguradorPedidoMultiSelecao, oSQL);
                return oSQL.Open<ConfiguradorPedidoMultiSelecaoTipoDeOrdem>();
            }
        }

        public async Task<List<ConfiguradorPedidoMultiSelecaoTipoDeOrdem>> GetListConfiguradorPedidoMultiSelecaoTipoDeOrdemAsync(long IDConfiguradorPedidoMultiSelecao)
        {
            // Same flow as the synchronous read, but the await inside the using block keeps the
            // query from being disposed before OpenAsync completes.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListConfiguradorPedidoMultiSelecaoTipoDeOrdem(IDConfiguradorPedidoMultiSelecao, oSQL);
                return await oSQL.OpenAsync<ConfiguradorPedidoMultiSelecaoTipoDeOrdem>();
            }
        }

        /// <summary>
        /// The SQL is set up in one place so both list methods always run an identical filter and
        /// column list.
        /// </summary>
        private void PreparaSQLGetListConfiguradorPedidoMultiSelecaoTipoDeOrdem(long IDConfiguradorPedidoMultiSelecao, ISQLQuery oSQL)
        {
            // The column list comes from GetStringPersistableAttributes with alias CMSTO, which
            // has to match the alias on the FROM table.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("CMSTO")}
                               FROM CONFIGURADORPEDIDOMULTISELECAOTIPODEORDEM CMSTO
                               WHERE CMSTO.IDCONFIGURADORPEDIDOMULTISELECAO = @IDCONFIGURADORPEDIDOMULTISELECAO";

            // The ID goes in as a named parameter, and its key must equal the placeholder in the
            // WHERE clause.
            oSQL.ParamByName["IDCONFIGURADORPEDIDOMULTISELECAO"] = IDConfiguradorPedidoMultiSelecao;
        }
    }
}
