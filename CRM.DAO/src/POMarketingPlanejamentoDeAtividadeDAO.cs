/*
 * Reads and writes POMarketingPlanejamentoDeAtividade records. Lookups by key, saves and removals
 * go to the generic AbstractDAO methods. The geral lookups open an ISQLQuery on the shared
 * TransactionDB, have a private builder set the SQL, and then run it. Both builders alias the
 * table as POMPA and pass that same alias to GetStringPersistableAttributes, so the column list
 * and the WHERE clause use matching names.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{

    public class POMarketingPlanejamentoDeAtividadeDAO : AbstractDAO<POMarketingPlanejamentoDeAtividade>
    {
        #region Construtor
        /// <summary>
        /// Both arguments are optional and are forwarded to AbstractDAO as given.
        /// </summary>
        public POMarketingPlanejamentoDeAtividadeDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        #endregion

        #region Get
        /// <summary>
        /// Busca um(a) POMarketingPlanejamentoDeAtividade.
        /// </summary>
        /// <param name="IDPOMarketingPlanejamentoDeAtividade">ID principal do(a) POMarketingPlanejamentoDeAtividade.</param>
        public POMarketingPlanejamentoDeAtividade Get(long IDPOMarketingPlanejamentoDeAtividade)
        {
            return base.GetGeneric(IDPOMarketingPlanejamentoDeAtividade);
        }
        /// <summary>
        /// Busca um(a) POMarketingPlanejamentoDeAtividade a partir da chave primária.
        /// </summary>
        /// <param name="IDPOMarketingPlanejamentoDeAtividade">ID principal do(a) POMarketingPlanejamentoDeAtividade.</param>
        public async Task<POMarketingPlanejamentoDeAtividade> GetAsync(long IDPOMarketingPlanejamentoDeAtividade)
        {
            return await base.GetGenericAsync(IDPOMarketingPlanejamentoDeAtividade);
        }

        #region Get POMarketingPlanejamentoDeAtividade Por DAO

        #region Get Lista POMarketingPlanejamentoDeAtividade
        /// <summary>
        /// Lists every planned activity of one geral ID.
        /// </summary>
        public List<POMarketingPlanejamentoDeAtividade> GetListByIDPOMarketingPlanejamentoDeAtividadeByGeral(long IDPOMarketingGeral)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true);
            SQLListByIDPOMarketingPlanejamentoDeAtividadeByGeral(oSQL, IDPOMarketingGeral);
            return oSQL.Open<POMarketingPlanejamentoDeAtividade>();
        }


        /// <summary>
        /// Loads the planned activities of several geral IDs with a single query.
        /// </summary>
        public List<POMarketingPlanejamentoDeAtividade> GetListByListIDPOMarketingGeral(List<long> ListIDPOMarketingGeral)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true);
            SQLGetListByListIDPOMarketingGeral(oSQL, ListIDPOMarketingGeral);
            return oSQL.Open<POMarketingPlanejamentoDeAtividade>();
        }

        /// <summary>
        /// Async twin of the single-geral list. The query object is disposed at method end, after
        /// OpenAsync has returned its rows.
        /// </summary>
        public async Task<List<POMarketingPlanejamentoDeAtividade>> GetListByIDPOMarketingPlanejamentoDeAtividadeByGeralAsync(long IDPOMarketingGeral)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true);
            SQLListByIDPOMarketingPlanejamentoDeAtividadeByGeral(oSQL, IDPOMarketingGeral);
            return await oSQL.OpenAsync<POMarketingPlanejamentoDeAtividade>();
        }
        #endregion
        #endregion

        private void SQLListByIDPOMarketingPlanejamentoDeAtividadeByGeral(ISQLQuery oSQL, long IDPOMarketingGeral)
        {
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("POMPA") + @"
                                FROM POMARKETINGPLANEJAMENTODEATIVIDADE POMPA
                               WHERE POMPA.IDPOMARKETINGGERAL = @IDPOMARKETINGGERAL";
            oSQL.ParamByName["IDPOMARKETINGGERAL"] = IDPOMarketingGeral;
        }

        /// <summary>
        /// The IDs are joined by commas into the IN clause, e.g. [2, 6, 11] gives IN(2,6,11) and an
        /// empty list gives IN(). No parameter is bound.
        /// </summary>
        private void SQLGetListByListIDPOMarketingGeral(ISQLQuery oSQL, List<long> ListIDPOMarketingGeral)
        {
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("POMPA") + @"
                            FROM POMARKETINGPLANEJAMENTODEATIVIDADE POMPA
                            WHERE POMPA.IDPOMARKETINGGERAL IN(" + string.Join(",", ListIDPOMarketingGeral) + ")";
        }
        #endregion

        #region Métodos

        /// <summary>
        /// Método para salvar os dados de POMarketingPlanejamentoDeAtividade.
        /// </summary>
        /// <param name="POMarketingPlanejamentoDeAtividade">Objeto com os dados a serem salvos.</param>
        public void Salvar(POMarketingPlanejamentoDeAtividade POMarketingPlanejamentoDeAtividade)
        {
            base.SaveChanges(POMarketingPlanejamentoDeAtividade);
        }
        /// <summary>
        /// Método async para salvar os dados de POMarketingPlanejamentoDeAtividade.
        /// </summary>
        /// <param name="POMarketingPlanejamentoDeAtividade">Objeto com os dados a serem salvos.</param>
        public async Task SalvarAsync(POMarketingPlanejamentoDeAtividade POMarketingPlanejamentoDeAtividade)
        {
            // Async save through the base SaveChangesAsync; the caller must await it before
            // relying on the stored data.
            await base.SaveChangesAsync(POMarketingPlanejamentoDeAtividade);
        }
        /// <summary>
        /// Método para remover um POMarketingPlanejamentoDeAtividade.
        /// </summary>
        /// <param name="IDPOMarketingPlanejamentoDeAtividade">Identificador para a remoção.</param>
        public void Remover(long IDPOMarketingPlanejamentoDeAtividade)
        {
            // Deletes by primary key through the base Remove.
            base.Remove(IDPOMarketingPlanejamentoDeAtividade);
        }

        #endregion
    }
}
