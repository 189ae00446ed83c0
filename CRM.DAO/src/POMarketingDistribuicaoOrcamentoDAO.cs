/*
 * Reads and writes POMarketingDistribuicaoOrcamento records. Lookups by primary key, saves and
 * removals go straight to the generic AbstractDAO methods. The lookups by potencial and by geral
 * each open an ISQLQuery on the shared TransactionDB, let a private builder method set its SQL
 * text and parameters, and then run it. The distribution table is reached from a geral ID only
 * through a join to POMARKETINGPOTENCIALORCAMENTO, because the filter is on the potencial row each
 * distribution row points to. The sync and async geral lookups call the same builder, so both run
 * identical SQL.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{

    public class POMarketingDistribuicaoOrcamentoDAO : AbstractDAO<POMarketingDistribuicaoOrcamento>
    {
        #region Construtor
        /// <summary>
        /// Both arguments are optional and are handed unchanged to the AbstractDAO constructor, so
        /// with the defaults the base receives null for each.
        /// </summary>
        public POMarketingDistribuicaoOrcamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        #endregion

        #region Get
        /// <summary>
        /// Busca um(a) POMarketingDistribuicaoOrcamento.
        /// </summary>
        /// <param name="IDPOMarketingDistribuicaoOrcamento">ID principal do(a) POMarketingDistribuicaoOrcamento.</param>
        public POMarketingDistribuicaoOrcamento Get(long IDPOMarketingDistribuicaoOrcamento)
        {
            return base.GetGeneric(IDPOMarketingDistribuicaoOrcamento);
        }
        /// <summary>
        /// Busca um(a) POMarketingDistribuicaoOrcamento a partir da chave primária.
        /// </summary>
        /// <param name="IDPOMarketingDistribuicaoOrcamento">ID principal do(a) POMarketingDistribuicaoOrcamento.</param>
        public async Task<POMarketingDistribuicaoOrcamento> GetAsync(long IDPOMarketingDistribuicaoOrcamento)
        {
            return await base.GetGenericAsync(IDPOMarketingDistribuicaoOrcamento);
        }

        /// <summary>
        /// Returns the first distribution row linked to the given potencial budget. The builder
        /// adds no ORDER BY, so if several rows match, the query does not fix which one comes back.
        /// </summary>
        public POMarketingDistribuicaoOrcamento GetPOMarketingDistribuicaoOrcamentoByPotencial(long IDPOMarketingPotencialOrcamento)
        {
            // The block form of using disposes the query once the returned value has been read.
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                SQLListByIDPOMarketingDistribuicaoOrcamentoByPotencial(oSQL, IDPOMarketingPotencialOrcamento);

                // Open loads every matching row into a list, and FirstOrDefault then picks the
                // first one in memory.
                return oSQL.Open<POMarketingDistribuicaoOrcamento>().FirstOrDefault();
            }
        }
        #region Get POMarketingDistribuicaoOrcamento Por DAO

        #region Get Lista POMarketingDistribuicaoOrcamento
        /// <summary>
        /// Lists every distribution row whose potencial budget belongs to the given geral ID.
        /// </summary>
        public List<POMarketingDistribuicaoOrcamento> GetListByIDPOMarketingDistribuicaoOrcamentoByGeral(long IDPOMarketingGeral)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true);
            SQLListByIDPOMarketingDistribuicaoOrcamentoByGeral(oSQL, IDPOMarketingGeral);
            return oSQL.Open<POMarketingDistribuicaoOrcamento>();
        }

        /// <summary>
        /// Batch form of the geral lookup. All the geral IDs are covered by one query instead of
        /// one query per ID.
        /// </summary>
        public List<POMarketingDistribuicaoOrcamento> GetListByListIDPOMarketingGeral(List<long> ListIDPOMarketingGeral)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true);
            // The builder sets only the SQL text and binds no parameter, because the IDs are
            // written into the text itself.
            SQLGetListByListIDPOMarketingGeral(oSQL, ListIDPOMarketingGeral);
            return oSQL.Open<POMarketingDistribuicaoOrcamento>();
        }

        /// <summary>
        /// Async twin of the single-geral list. The using declaration is released only when the
        /// method ends, after OpenAsync has completed, so the query stays open while rows are read.
        /// </summary>
        public async Task<List<POMarketingDistribuicaoOrcamento>> GetListByIDPOMarketingDistribuicaoOrcamentoByGeralAsync(long IDPOMarketingGeral)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true);
            SQLListByIDPOMarketingDistribuicaoOrcamentoByGeral(oSQL, IDPOMarketingGeral);
            return await oSQL.OpenAsync<POMarketingDistribuicaoOrcamento>();
        }
        #endregion
        #endregion

        /// <summary>
        /// The column list gets the same POMDO alias as the FROM clause. The join to the potencial
        /// table is what lets the WHERE clause filter on IDPOMARKETINGGERAL.
        /// </summary>
        private void SQLListByIDPOMarketingDistribuicaoOrcamentoByGeral(ISQLQuery oSQL, long IDPOMarketingGeral)
        {
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("POMDO") + @"
                                FROM POMARKETINGDISTRIBUICAOORCAMENTO POMDO
                                INNER JOIN POMARKETINGPOTENCIALORCAMENTO POMPO ON POMPO.IDPOMARKETINGPOTENCIALORCAMENTO = POMDO.IDPOMARKETINGPOTENCIALORCAMENTO
                               WHERE POMPO.IDPOMARKETINGGERAL = @IDPOMARKETINGGERAL";
            oSQL.ParamByName["IDPOMARKETINGGERAL"] = IDPOMarketingGeral;
        }

        /// <summary>
        /// Uses the same join as the single-ID builder, but with an IN list. The IDs are
        /// comma-joined into the SQL text, so [3, 8, 15] becomes IN(3,8,15) and an empty list
        /// becomes IN().
        /// </summary>
        private void SQLGetListByListIDPOMarketingGeral(ISQLQuery oSQL, List<long> ListIDPOMarketingGeral)
        {
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("POMDO") + @"
                                FROM POMARKETINGDISTRIBUICAOORCAMENTO POMDO
                                INNER JOIN POMARKETINGPOTENCIALORCAMENTO POMPO ON POMPO.IDPOMARKETINGPOTENCIALORCAMENTO = POMDO.IDPOMARKETINGPOTENCIALORCAMENTO
                               WHERE POMPO.IDPOMARKETINGGERAL IN(" + string.Join(",", ListIDPOMarketingGeral) + ")";
        }

        /// <summary>
        /// This builder reads the distribution table alone, with no join, and calls
        /// GetStringPersistableAttributes without an alias.
        /// </summary>
        private void SQLListByIDPOMarketingDistribuicaoOrcamentoByPotencial(ISQLQuery oSQL, long IDPOMarketingPotencialOrcamento)
        {
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM POMARKETINGDISTRIBUICAOORCAMENTO 
                               WHERE IDPOMARKETINGPOTENCIALORCAMENTO = @IDPOMARKETINGPOTENCIALORCAMENTO";
            oSQL.ParamByName["IDPOMARKETINGPOTENCIALORCAMENTO"] = IDPOMarketingPotencialOrcamento;
        }
        #endregion

        #region Métodos

        /// <summary>
        /// Método para salvar os dados de POMarketingDistribuicaoOrcamento.
        /// </summary>
        /// <param name="POMarketingDistribuicaoOrcamento">Objeto com os dados a serem salvos.</param>
        public void Salvar(POMarketingDistribuicaoOrcamento POMarketingDistribuicaoOrcamento)
        {
            // Persistence is left wholly to the base SaveChanges; this class adds no checks of its
            // own.
            base.SaveChanges(POMarketingDistribuicaoOrcamento);
        }
        /// <summary>
        /// Método async para salvar os dados de POMarketingDistribuicaoOrcamento.
        /// </summary>
        /// <param name="POMarketingDistribuicaoOrcamento">Objeto com os dados a serem salvos.</param>
        public async Task SalvarAsync(POMarketingDistribuicaoOrcamento POMarketingDistribuicaoOrcamento)
        {
            await base.SaveChangesAsync(POMarketingDistribuicaoOrcamento);
        }
        /// <summary>
        /// Método para remover um POMarketingDistribuicaoOrcamento.
        /// </summary>
        /// <param name="IDPOMarketingDistribuicaoOrcamento">Identificador para a remoção.</param>
        public void Remover(long IDPOMarketingDistribuicaoOrcamento)
        {
            // Removes by primary key through the base Remove. No row is loaded here first.
            base.Remove(IDPOMarketingDistribuicaoOrcamento);
        }

        #endregion
    }
}
