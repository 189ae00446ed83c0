/*
 * Reads and writes POMarketingPlanejamentoDeAtividadeRealizada records. Each of these rows is
 * linked to a planned activity through IDPOMARKETINGPLANEJAMENTODEATIVIDADE, and one lookup also
 * finds a row by IDATENDIMENTO. Key lookups, saves and removals go to the generic AbstractDAO
 * methods. The other lookups open an ISQLQuery on the shared TransactionDB and set the SQL either
 * inline or through a private builder. The sync and async lookups by planned activity share that
 * builder, so they always run the same SQL.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{

    public class POMarketingPlanejamentoDeAtividadeRealizadaDAO : AbstractDAO<POMarketingPlanejamentoDeAtividadeRealizada>
    {
        #region Construtor
        /// <summary>
        /// Both arguments are optional and are passed unchanged to the base constructor.
        /// </summary>
        public POMarketingPlanejamentoDeAtividadeRealizadaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        #endregion

        #region Get
        /// <summary>
        /// Busca um(a) POMarketingPlanejamentoDeAtividadeRealizada.
        /// </summary>
        /// <param name="IDPOMarketingPlanejamentoDeAtividadeRealizada">ID principal do(a) POMarketingPlanejamentoDeAtividadeRealizada.</param>
        public POMarketingPlanejamentoDeAtividadeRealizada Get(long IDPOMarketingPlanejamentoDeAtividadeRealizada)
        {
            return base.GetGeneric(IDPOMarketingPlanejamentoDeAtividadeRealizada);
        }
        /// <summary>
        /// Busca um(a) POMarketingPlanejamentoDeAtividadeRealizada a partir da chave primária.
        /// </summary>
        /// <param name="IDPOMarketingPlanejamentoDeAtividadeRealizada">ID principal do(a) POMarketingPlanejamentoDeAtividadeRealizada.</param>
        public async Task<POMarketingPlanejamentoDeAtividadeRealizada> GetAsync(long IDPOMarketingPlanejamentoDeAtividadeRealizada)
        {
            return await base.GetGenericAsync(IDPOMarketingPlanejamentoDeAtividadeRealizada);
        }


        #region Get POMarketingPlanejamentoDeAtividadeRealizada Por DAO

        #region Get Lista POMarketingPlanejamentoDeAtividadeRealizada

        /// <summary>
        /// Returns the row tied to one atendimento. OpenFirstOrDefault yields at most one row even
        /// if several share the same IDATENDIMENTO, and the query has no ORDER BY to decide which.
        /// </summary>
        public POMarketingPlanejamentoDeAtividadeRealizada GetPorIdAtendimento(long IDAtendimento)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true);
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("POMPAR") + @"
                                FROM POMarketingPlanejamentoDeAtividadeRealizada POMPAR
                               WHERE POMPAR.IDATENDIMENTO = @IDATENDIMENTO";
            // Bound as a named parameter, so the ID is not written into the SQL text.
            oSQL.ParamByName["IDATENDIMENTO"] = IDAtendimento;

            return oSQL.OpenFirstOrDefault<POMarketingPlanejamentoDeAtividadeRealizada>();
        }

        /// <summary>
        /// Lists the performed rows of one planned activity. The parameter is named IDPlanejamento,
        /// but it is matched against IDPOMARKETINGPLANEJAMENTODEATIVIDADE.
        /// </summary>
        public List<POMarketingPlanejamentoDeAtividadeRealizada> GetListByIDPOMarketingPlanejamentoDeAtividadeRealizadaByPlanejamento(long IDPlanejamento)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true);
            SQLListByIDPOMarketingPlanejamentoDeAtividadeRealizadaByPlanejamento(oSQL, IDPlanejamento);
            return oSQL.Open<POMarketingPlanejamentoDeAtividadeRealizada>();
        }

        /// <summary>
        /// Batch form for several planned activities, built inline instead of through a private
        /// builder.
        /// </summary>
        public List<POMarketingPlanejamentoDeAtividadeRealizada> GetListByListIDPlanejamento(List<long> ListIDPlanejamento)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true);
            // The IDs are comma-joined into the IN clause, so [10, 12] gives IN(10,12) and an
            // empty list gives IN(). The POMPAR alias is passed to GetStringPersistableAttributes
            // to match the FROM clause.
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("POMPAR") + @"
                                FROM POMARKETINGPLANEJAMENTODEATIVIDADEREALIZADA POMPAR
                               WHERE POMPAR.IDPOMARKETINGPLANEJAMENTODEATIVIDADE IN(" + string.Join(",", ListIDPlanejamento) + ")";
            return oSQL.Open<POMarketingPlanejamentoDeAtividadeRealizada>();
        }

        /// <summary>
        /// Async twin of the single-planejamento list. The using declaration keeps the query alive
        /// until OpenAsync completes, because disposal happens when the method ends.
        /// </summary>
        public async Task<List<POMarketingPlanejamentoDeAtividadeRealizada>> GetListByIDPOMarketingPlanejamentoDeAtividadeRealizadaByPlanejamentoAsync(long IDPlanejamento)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true);
            SQLListByIDPOMarketingPlanejamentoDeAtividadeRealizadaByPlanejamento(oSQL, IDPlanejamento);
            return await oSQL.OpenAsync<POMarketingPlanejamentoDeAtividadeRealizada>();
        }
        #endregion
        #endregion

        /// <summary>
        /// Shared builder for the single-planejamento lookups. It sets both the SQL text and its
        /// one named parameter, so callers only need to run Open or OpenAsync afterwards.
        /// </summary>
        private void SQLListByIDPOMarketingPlanejamentoDeAtividadeRealizadaByPlanejamento(ISQLQuery oSQL, long IDPlanejamento)
        {
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("POMPAR") + @"
                                FROM POMarketingPlanejamentoDeAtividadeRealizada POMPAR
                               WHERE POMPAR.IDPOMARKETINGPLANEJAMENTODEATIVIDADE = @IDPOMARKETINGPLANEJAMENTODEATIVIDADE";
            oSQL.ParamByName["IDPOMARKETINGPLANEJAMENTODEATIVIDADE"] = IDPlanejamento;
        }
        #endregion

        #region Métodos

        /// <summary>
        /// Método para salvar os dados de POMarketingPlanejamentoDeAtividadeRealizada.
        /// </summary>
        /// <param name="POMarketingPlanejamentoDeAtividadeRealizada">Objeto com os dados a serem salvos.</param>
        public void Salvar(POMarketingPlanejamentoDeAtividadeRealizada POMarketingPlanejamentoDeAtividadeRealizada)
        {
            // Saving is handed entirely to the base SaveChanges.
            base.SaveChanges(POMarketingPlanejamentoDeAtividadeRealizada);
        }
        /// <summary>
        /// Método async para salvar os dados de POMarketingPlanejamentoDeAtividadeRealizada.
        /// </summary>
        /// <param name="POMarketingPlanejamentoDeAtividadeRealizada">Objeto com os dados a serem salvos.</param>
        public async Task SalvarAsync(POMarketingPlanejamentoDeAtividadeRealizada POMarketingPlanejamentoDeAtividadeRealizada)
        {
            // Async save, awaited so that any failure in the base surfaces to the caller.
            await base.SaveChangesAsync(POMarketingPlanejamentoDeAtividadeRealizada);
        }
        /// <summary>
        /// Método para remover um POMarketingPlanejamentoDeAtividadeRealizada.
        /// </summary>
        /// <param name="IDPOMarketingPlanejamentoDeAtividadeRealizada">Identificador para a remoção.</param>
        public void Remover(long IDPOMarketingPlanejamentoDeAtividadeRealizada)
        {
            // Removes by primary key through the base Remove. No row is loaded here first.
            base.Remove(IDPOMarketingPlanejamentoDeAtividadeRealizada);
        }

        #endregion
    }

}
