/*
 * Reads and writes ConfiguradorAvaliacaoTecnicaItem rows of the CONFIGURADORAVALIACAOTECNICAITEM
 * table. Fetching, saving and deleting a single row are handed to the generic AbstractDAO methods.
 * The list queries build SQL on a fresh ISQLQuery tied to the DAO's TransactionDB. The sync and
 * async list methods share one query builder, so both filter by IDCONFIGURADORAVALIACAO, while the
 * ID-array method selects by item ID with an inline IN list.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
	/// <summary>
	/// Classe DAO para a tabela CONFIGURADORAVALIACAOTECNICAITEM.
	/// </summary>
    public class ConfiguradorAvaliacaoTecnicaItemDAO : AbstractDAO<ConfiguradorAvaliacaoTecnicaItem>
    {

        /// <summary>
        /// Only the transaction and controller are passed on to the base class, so queries run in
        /// the transaction it holds.
        /// </summary>
        public ConfiguradorAvaliacaoTecnicaItemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, Int32 LimitResultados = 0) : base(TransactionDB, Controller)
        {
            
        }

        public ConfiguradorAvaliacaoTecnicaItem Get(Int64 IDConfiguradorAvaliacaoTecnicaItem)
        {
            return this.GetGeneric(IDConfiguradorAvaliacaoTecnicaItem);
        }

        public async Task<ConfiguradorAvaliacaoTecnicaItem> GetAsync(Int64 IDConfiguradorAvaliacaoTecnicaItem)
        {
            return await GetGenericAsync(IDConfiguradorAvaliacaoTecnicaItem);
        }

        public void Salvar(ConfiguradorAvaliacaoTecnicaItem ConfiguradorAvaliacaoTecnicaItem)
        {
            this.SaveChanges(ConfiguradorAvaliacaoTecnicaItem);
        }

        public void Excluir(Int64 IDConfiguradorAvaliacaoTecnicaItem)
        {
            this.Remove(IDConfiguradorAvaliacaoTecnicaItem);
        }

        public List<ConfiguradorAvaliacaoTecnicaItem> GetListConfiguradorAvaliacaoTecnicaItem(long IDConfiguradorAvaliacao)
        {
            List<ConfiguradorAvaliacaoTecnicaItem> retorno;
            // Each call gets its own query object on the current transaction, and the using block
            // disposes it once the rows have been read into the list.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGetListConfiguradorAvaliacaoTecnicaItem(IDConfiguradorAvaliacao, oSQL);
                retorno = oSQL.Open<ConfiguradorAvaliacaoTecnicaItem>();
            }
            return retorno;
        }

        /// <summary>
        /// Uses the same SQL as the synchronous version, so the argument is matched against the
        /// configurator column.
        /// </summary>
        public async Task<List<ConfiguradorAvaliacaoTecnicaItem>> GetListConfiguradorAvaliacaoTecnicaItemAsync(long IDConfiguradorAvaliacaoTecnicaItem)
        {
            List<ConfiguradorAvaliacaoTecnicaItem> retorno;
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGetListConfiguradorAvaliacaoTecnicaItem(IDConfiguradorAvaliacaoTecnicaItem, oSQL);
                retorno = await oSQL.OpenAsync<ConfiguradorAvaliacaoTecnicaItem>(false);
            }
            return retorno;
        }

        /// <summary>
        /// Fills in both the SQL text and its parameter, so the caller only has to open the query.
        /// </summary>
        private void PreparaSQLGetListConfiguradorAvaliacaoTecnicaItem(long IDConfiguradorAvaliacao, ISQLQuery oSQL)
        {
            // The column list comes from GetStringPersistableAttributes with the CAI alias, so the
            // selected columns follow the entity's persistable attributes.
            oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("CAI")}
                               FROM CONFIGURADORAVALIACAOTECNICAITEM CAI
                               WHERE CAI.IDCONFIGURADORAVALIACAO = @IDCONFIGURADORAVALIACAO";
            // The configurator ID is bound as a named parameter rather than written into the SQL
            // text.
            oSQL.ParamByName["IDCONFIGURADORAVALIACAO"] = IDConfiguradorAvaliacao;
        }


        public List<ConfiguradorAvaliacaoTecnicaItem> GetListByConfiguradorAvaliacaoTecnicaItem(long[] IDsConfiguradorAvaliacaoTecnicaItem)
        {
            List<ConfiguradorAvaliacaoTecnicaItem> retorno;
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The IDs are joined with commas into the IN list, so {3, 7} becomes IN (3, 7).
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("CAI")}
                               FROM CONFIGURADORAVALIACAOTECNICAITEM CAI
                               WHERE CAI.IDCONFIGURADORAVALIACAOTECNICAITEM IN ({String.Join(", ", IDsConfiguradorAvaliacaoTecnicaItem)})";
                retorno = oSQL.Open<ConfiguradorAvaliacaoTecnicaItem>();
            }
            return retorno;
        }
    }
}
