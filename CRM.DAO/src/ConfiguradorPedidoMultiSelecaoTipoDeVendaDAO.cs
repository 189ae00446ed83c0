/*
 * Reads, saves and deletes the sale-type rows attached to one multi-selection order configurator,
 * leaving persistence to the generic base DAO. The blocking and awaitable list readers build their
 * query through the same private preparer, so both return the same columns under the same filter.
 * Each reader opens its own query object over the DAO's transaction and disposes it once the rows
 * are read.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorPedidoMultiSelecaoTipoDeVendaDAO : AbstractDAO<ConfiguradorPedidoMultiSelecaoTipoDeVenda>
    {
        public ConfiguradorPedidoMultiSelecaoTipoDeVendaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
            : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Hands the entity straight to the base class's SaveChanges; no checks are made here
        /// before saving.
        /// </summary>
        public void Salvar(ConfiguradorPedidoMultiSelecaoTipoDeVenda ConfiguradorPedidoMultiSelecaoTipoDeVenda)
        {
            SaveChanges(ConfiguradorPedidoMultiSelecaoTipoDeVenda);
        }

        /// <summary>
        /// Deletes by primary key through the base class's Remove, without first checking that the
        /// row exists.
        /// </summary>
        public void Excluir(long IDConfiguradorPedidoMultiSelecaoTipoDeVenda)
        {
            Remove(IDConfiguradorPedidoMultiSelecaoTipoDeVenda);
        }

        public List<ConfiguradorPedidoMultiSelecaoTipoDeVenda> GetListConfiguradorPedidoMultiSelecaoTipoDeVenda(long IDConfiguradorPedidoMultiSelecao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLGetListConfiguradorPedidoMultiSelecaoTipoDeVenda(IDConfiguradorPedidoMultiSelecao, oSQL);
                return oSQL.Open<ConfiguradorPedidoMultiSelecaoTipoDeVenda>();
            }
        }

        public async Task<List<ConfiguradorPedidoMultiSelecaoTipoDeVenda>> GetListConfiguradorPedidoMultiSelecaoTipoDeVendaAsync(long IDConfiguradorPedidoMultiSelecao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLGetListConfiguradorPedidoMultiSelecaoTipoDeVenda(IDConfiguradorPedidoMultiSelecao, oSQL);
                // Awaiting inside the using block keeps the query object alive until the rows
                // arrive; returning the task unawaited would dispose it while the read may still
                // be running.
                return await oSQL.OpenAsync<ConfiguradorPedidoMultiSelecaoTipoDeVenda>();
            }
        }

        /// <summary>
        /// Selects every persistable column under the CAI alias, limited to rows whose parent
        /// configurator ID matches. The ID goes in as a named parameter, not as text joined into
        /// the SQL.
        /// </summary>
        private void PreparaSQLGetListConfiguradorPedidoMultiSelecaoTipoDeVenda(long IDConfiguradorPedidoMultiSelecao, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("CAI") + @"
                               FROM ConfiguradorPedidoMultiSelecaoTipoDeVenda CAI
                               WHERE CAI.IDCONFIGURADORPEDIDOMULTISELECAO = @IDCONFIGURADORPEDIDOMULTISELECAO";
            oSQL.ParamByName["IDCONFIGURADORPEDIDOMULTISELECAO"] = IDConfiguradorPedidoMultiSelecao;
        }

    }
}
