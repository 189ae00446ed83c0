/*
 * Reads and writes the product rows of a business-area quota configuration, fetching one row by
 * its own ID or every row under a parent configuration ID. Each read opens a query on the DAO's
 * TransactionDB in a using block, lets a private helper set the SQL and parameter, and maps the
 * rows to ConfigCotasAreaNegocioProduto. Save and delete are handed straight to inherited helpers.
 */
using CRM.DAO.interfaces;
using System.Collections.Generic;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfigCotasAreaNegocioProdutosDAO : AbstractDAO<ConfigCotasAreaNegocioProduto>
    {
        public ConfigCotasAreaNegocioProdutosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public void Salvar(ConfigCotasAreaNegocioProduto ConfigCotasAreaNegocioProduto)
        {
            SaveChanges(ConfigCotasAreaNegocioProduto);
        }

        public ConfigCotasAreaNegocioProduto Get(long IDConfigCotasAreaNegocioProduto)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(IDConfigCotasAreaNegocioProduto, oSQL);
                return oSQL.OpenFirstOrDefault<ConfigCotasAreaNegocioProduto>();
            }
        }

        public void Excluir(long IDConfigCotasAreaNegocioProduto)
        {
            Remove(IDConfigCotasAreaNegocioProduto);
        }

        public List<ConfigCotasAreaNegocioProduto> GetList(long IDConfigCotasAreaNegocio)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PrepareSQLGetList(IDConfigCotasAreaNegocio, oSQL);
                return oSQL.Open<ConfigCotasAreaNegocioProduto>();
            }
        }

        /// <summary>
        /// Shares PrepareSQLGetList with GetList, so both return the same rows; the query object is
        /// disposed only after the awaited read finishes.
        /// </summary>
        public async Task<List<ConfigCotasAreaNegocioProduto>> GetListAsync(long IDConfigCotasAreaNegocio)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PrepareSQLGetList(IDConfigCotasAreaNegocio, oSQL);
                return await oSQL.OpenAsync<ConfigCotasAreaNegocioProduto>();
            }
        }

        private void PrepareSQLGetList(long IDConfigCotasAreaNegocio, ISQLQuery oSQL)
        {
            // The column list comes from the inherited GetStringPersistableAttributes, while the
            // parent ID is bound as a named parameter rather than spliced into the SQL text.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM CONFIGCOTASAREANEGOCIOPRODUTO 
                               WHERE IDCONFIGCOTASAREANEGOCIO = @IDCONFIGCOTASAREANEGOCIO";
            oSQL.ParamByName["IDCONFIGCOTASAREANEGOCIO"] = IDConfigCotasAreaNegocio;
        }

        private void PreparaSQLGet(long IDConfigCotasAreaNegocioProduto, ISQLQuery oSQL)
        {
            // Uses the same column list as the list query; only the filter differs, matching the
            // row's own primary ID.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM CONFIGCOTASAREANEGOCIOPRODUTO 
                           WHERE IDCONFIGCOTASAREANEGOCIOPRODUTO = @IDCONFIGCOTASAREANEGOCIOPRODUTO";
            oSQL.ParamByName["IDCONFIGCOTASAREANEGOCIOPRODUTO"] = IDConfigCotasAreaNegocioProduto;
        }
    }
}
