/*
 * Reads and writes POMarketingFoco records. Key lookups, saves and removals use the generic
 * AbstractDAO methods, and the other lookups run hand-written SQL on an ISQLQuery opened on the
 * shared TransactionDB. The geral lookups let a private builder set the SQL and parameter, so the
 * sync and async versions share one query text. GetByCulturaEProduto builds its SQL inline and
 * returns at most one row for a culture and product pair.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{

    public class POMarketingFocoDAO : AbstractDAO<POMarketingFoco>
    {
        #region Construtor
        public POMarketingFocoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        #endregion

        #region Get
        /// <summary>
        /// Busca um(a) POMarketingFoco.
        /// </summary>
        /// <param name="IDPOMarketingFoco">ID principal do(a) POMarketingFoco.</param>
        public POMarketingFoco Get(long IDPOMarketingFoco)
        {
            return base.GetGeneric(IDPOMarketingFoco);
        }
        /// <summary>
        /// Busca um(a) POMarketingFoco a partir da chave primária.
        /// </summary>
        /// <param name="IDPOMarketingFoco">ID principal do(a) POMarketingFoco.</param>
        public async Task<POMarketingFoco> GetAsync(long IDPOMarketingFoco)
        {
            return await base.GetGenericAsync(IDPOMarketingFoco);
        }

        #region Get POMarketingFoco Por DAO

        #region Get Lista POMarketingFoco
        /// <summary>
        /// Lists foco rows for one geral ID. POMARKETINGFOCO holds IDPOMARKETINGGERAL itself, so no
        /// join is needed.
        /// </summary>
        public List<POMarketingFoco> GetListByIDPOMarketingFocoByGeral(long IDPOMarketingGeral)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true);
            SQLListByIDPOMarketingFocoByGeral(oSQL, IDPOMarketingGeral);
            return oSQL.Open<POMarketingFoco>();
        }

        /// <summary>
        /// Fetches the foco rows of many geral IDs in a single round trip.
        /// </summary>
        public List<POMarketingFoco> GetListByListIDPOMarketingGeral(List<long> ListIDPOMarketingGeral)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true);
            SQLGetListByListIDPOMarketingGeral(oSQL, ListIDPOMarketingGeral);
            return oSQL.Open<POMarketingFoco>();
        }

        /// <summary>
        /// Async form that shares the same builder. The query is disposed only after OpenAsync
        /// completes, because the using declaration ends with the method.
        /// </summary>
        public async Task<List<POMarketingFoco>> GetListByIDPOMarketingFocoByGeralAsync(long IDPOMarketingGeral)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true);
            SQLListByIDPOMarketingFocoByGeral(oSQL, IDPOMarketingGeral);
            return await oSQL.OpenAsync<POMarketingFoco>();
        }
        #endregion

        #region Get POMarketingFoco por property cultura e Produto
        /// <summary>
        /// Finds the foco row for one culture and product pair. If several rows match,
        /// OpenFirstOrDefault returns just one of them, and with no ORDER BY the query does not fix
        /// which.
        /// </summary>
        public POMarketingFoco GetByCulturaEProduto(long iDCultura, long iDProduto)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true);

            // DISTINCT collapses rows that are identical in every selected column.
            oSQL.SQL = @"SELECT DISTINCT " + this.GetStringPersistableAttributes() + @"
                                FROM POMARKETINGFOCO
                                WHERE IDCULTURA = @IDCULTURA
                                AND IDPRODUTO = @IDPRODUTO";
            // Both IDs are bound as named parameters, so neither one becomes part of the SQL text.
            oSQL.ParamByName["IDCULTURA"] = iDCultura;

            oSQL.ParamByName["IDPRODUTO"] = iDProduto;

            return oSQL.OpenFirstOrDefault<POMarketingFoco>();
        }


        #endregion

        #endregion
        /// <summary>
        /// Shared by the sync and async geral lookups, so a change here affects both.
        /// </summary>
        private void SQLListByIDPOMarketingFocoByGeral(ISQLQuery oSQL, long IDPOMarketingGeral)
        {
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM POMARKETINGFOCO
                               WHERE IDPOMARKETINGGERAL = @IDPOMARKETINGGERAL";
            oSQL.ParamByName["IDPOMARKETINGGERAL"] = IDPOMarketingGeral;
        }

        /// <summary>
        /// The IDs are comma-joined into the text, e.g. [5, 9] gives IN(5,9). No parameter is
        /// bound.
        /// </summary>
        private void SQLGetListByListIDPOMarketingGeral(ISQLQuery oSQL, List<long> ListIDPOMarketingGeral)
        {
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM POMARKETINGFOCO
                               WHERE IDPOMARKETINGGERAL IN(" + string.Join(",", ListIDPOMarketingGeral) + ")";
        }
        #endregion

        #region Métodos

        /// <summary>
        /// Método para salvar os dados de POMarketingFoco.
        /// </summary>
        /// <param name="POMarketingFoco">Objeto com os dados a serem salvos.</param>
        public void Salvar(POMarketingFoco POMarketingFoco)
        {
            base.SaveChanges(POMarketingFoco);
        }
        /// <summary>
        /// Método async para salvar os dados de POMarketingFoco.
        /// </summary>
        /// <param name="POMarketingFoco">Objeto com os dados a serem salvos.</param>
        public async Task SalvarAsync(POMarketingFoco POMarketingFoco)
        {
            // Async save, delegated to the base SaveChangesAsync.
            await base.SaveChangesAsync(POMarketingFoco);
        }
        /// <summary>
        /// Método para remover um POMarketingFoco.
        /// </summary>
        /// <param name="IDPOMarketingFoco">Identificador para a remoção.</param>
        public void Remover(long IDPOMarketingFoco)
        {
            // Removal by key goes through the base Remove, with no existence check here.
            base.Remove(IDPOMarketingFoco);
        }

        #endregion
    }
}
