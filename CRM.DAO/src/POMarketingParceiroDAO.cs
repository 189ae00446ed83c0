/*
 * Reads and writes POMarketingParceiro records. Lookups by key, saves and removals go to the
 * generic AbstractDAO methods. The geral lookups open an ISQLQuery on the shared TransactionDB,
 * have a private builder set the SQL and any parameter, and then run it. The partner table holds
 * IDPOMARKETINGGERAL itself, so none of these queries needs a join.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{

    public class POMarketingParceiroDAO : AbstractDAO<POMarketingParceiro>
    {
        #region Construtor
        /// <summary>
        /// Both arguments default to null and are passed unchanged to the base constructor.
        /// </summary>
        public POMarketingParceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        #endregion

        #region Get
        /// <summary>
        /// Busca um(a) POMarketingParceiro.
        /// </summary>
        /// <param name="IDPOMarketingParceiro">ID principal do(a) POMarketingParceiro.</param>
        public POMarketingParceiro Get(long IDPOMarketingParceiro)
        {
            return base.GetGeneric(IDPOMarketingParceiro);
        }
        /// <summary>
        /// Busca um(a) POMarketingParceiro a partir da chave primária.
        /// </summary>
        /// <param name="IDPOMarketingParceiro">ID principal do(a) POMarketingParceiro.</param>
        public async Task<POMarketingParceiro> GetAsync(long IDPOMarketingParceiro)
        {
            return await base.GetGenericAsync(IDPOMarketingParceiro);
        }

        #region Get POMarketingParceiro Por DAO

        #region Get Lista POMarketingParceiro
        /// <summary>
        /// Lists the partner rows for one geral ID, which the shared builder binds as a parameter.
        /// </summary>
        public List<POMarketingParceiro> GetListByIDPOMarketingParceiroByGeral(long IDPOMarketingGeral)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true);
            SQLListByIDPOMarketingParceiroByGeral(oSQL, IDPOMarketingGeral);
            return oSQL.Open<POMarketingParceiro>();
        }


        /// <summary>
        /// Lists the partner rows for several geral IDs in a single query.
        /// </summary>
        public List<POMarketingParceiro> GetListByListIDPOMarketingGeral(List<long> ListIDPOMarketingGeral)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true);
            SQLGetListByListIDPOMarketingGeral(oSQL, ListIDPOMarketingGeral);
            return oSQL.Open<POMarketingParceiro>();
        }

        /// <summary>
        /// Async form of the single-geral lookup. The query stays open until OpenAsync finishes,
        /// because the using declaration is released when the method ends.
        /// </summary>
        public async Task<List<POMarketingParceiro>> GetListByIDPOMarketingParceiroByGeralAsync(long IDPOMarketingGeral)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true);
            SQLListByIDPOMarketingParceiroByGeral(oSQL, IDPOMarketingGeral);
            return await oSQL.OpenAsync<POMarketingParceiro>();
        }
        #endregion
        #endregion

        /// <summary>
        /// Used by both the sync and async single-geral lookups, so changing it changes both.
        /// </summary>
        private void SQLListByIDPOMarketingParceiroByGeral(ISQLQuery oSQL, long IDPOMarketingGeral)
        {
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                 FROM POMARKETINGPARCEIRO
                                 WHERE IDPOMARKETINGGERAL = @IDPOMARKETINGGERAL";
            oSQL.ParamByName["IDPOMARKETINGGERAL"] = IDPOMarketingGeral;
        }

        /// <summary>
        /// The IDs go into the SQL text comma-separated, e.g. [4, 7] gives IN(4,7). No parameter is
        /// set, so nothing else has to be bound before Open.
        /// </summary>
        private void SQLGetListByListIDPOMarketingGeral(ISQLQuery oSQL, List<long> ListIDPOMarketingGeral)
        {
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                 FROM POMARKETINGPARCEIRO
                                 WHERE IDPOMARKETINGGERAL IN(" + string.Join(",", ListIDPOMarketingGeral) + ")";
        }
        #endregion

        #region Métodos

        /// <summary>
        /// Método para salvar os dados de POMarketingParceiro.
        /// </summary>
        /// <param name="POMarketingParceiro">Objeto com os dados a serem salvos.</param>
        public void Salvar(POMarketingParceiro POMarketingParceiro)
        {
            // Saving is delegated wholly to the base SaveChanges.
            base.SaveChanges(POMarketingParceiro);
        }
        /// <summary>
        /// Método async para salvar os dados de POMarketingParceiro.
        /// </summary>
        /// <param name="POMarketingParceiro">Objeto com os dados a serem salvos.</param>
        public async Task SalvarAsync(POMarketingParceiro POMarketingParceiro)
        {
            await base.SaveChangesAsync(POMarketingParceiro);
        }
        /// <summary>
        /// Método para remover um POMarketingParceiro.
        /// </summary>
        /// <param name="IDPOMarketingParceiro">Identificador para a remoção.</param>
        public void Remover(long IDPOMarketingParceiro)
        {
            // Remove takes only the primary key; this method does not load the entity first.
            base.Remove(IDPOMarketingParceiro);
        }

        #endregion
    }

}
