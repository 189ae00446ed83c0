/*
 * Stores and reads status entries for campaign partner actions. Saving assigns a new key from
 * Controller.GetNextID when the base class reports the record absent, then hands the entity to
 * SaveChanges. Reads fetch every status of one campaign-partner link through a private helper that
 * both the synchronous and async readers call, so the two always send the same SQL.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class CampanhaMarketingParceirosAcaoStatusDAO : AbstractDAO<CampanhaMarketingParceirosAcaoStatus>
    {
        public CampanhaMarketingParceirosAcaoStatusDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        /// <summary>
        /// The existence check must come first: only a record that the base GetGenericExists does
        /// not find receives a fresh IDCAMPANHAMARKETINGPARCEIROSACAOSTATUS, so an existing record
        /// keeps its key and is saved under it. This needs a Controller to have been passed to the
        /// constructor.
        /// </summary>
        public void Salvar(CampanhaMarketingParceirosAcaoStatus CampanhaMarketingParceirosAcaoStatus)
        {
            if (!GetGenericExists(CampanhaMarketingParceirosAcaoStatus))
            {
                CampanhaMarketingParceirosAcaoStatus.IDCampanhaMarketingParceirosAcaoStatus = Controller.GetNextID("CAMPANHAMARKETINGPARCEIROSACAOSTATUS", "IDCAMPANHAMARKETINGPARCEIROSACAOSTATUS");
            }
            SaveChanges(CampanhaMarketingParceirosAcaoStatus);
        }
        /// <summary>
        /// Same order as Salvar, with the existence check and the save awaited; the new ID is still
        /// taken synchronously from Controller.GetNextID.
        /// </summary>
        public async Task SalvarAsync(CampanhaMarketingParceirosAcaoStatus CampanhaMarketingParceirosAcaoStatus)
        {
            if (!await GetGenericExistsAsync(CampanhaMarketingParceirosAcaoStatus))
            {
                CampanhaMarketingParceirosAcaoStatus.IDCampanhaMarketingParceirosAcaoStatus = Controller.GetNextID("CAMPANHAMARKETINGPARCEIROSACAOSTATUS", "IDCAMPANHAMARKETINGPARCEIROSACAOSTATUS");
            }
            await SaveChangesAsync(CampanhaMarketingParceirosAcaoStatus);
        }
		public List<CampanhaMarketingParceirosAcaoStatus> GetByIDCampanhaMarketingParceiros(long IDCampanhaMarketingParceiros)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetByIDCampanhaMarketingParceiros(IDCampanhaMarketingParceiros, oSQL);

                return oSQL.Open<CampanhaMarketingParceirosAcaoStatus>();
            }
        }

        public async Task<List<CampanhaMarketingParceirosAcaoStatus>> GetByIDCampanhaMarketingParceirosAsync(long IDCampanhaMarketingParceiros)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetByIDCampanhaMarketingParceiros(IDCampanhaMarketingParceiros, oSQL);

                return await oSQL.OpenAsync<CampanhaMarketingParceirosAcaoStatus>();
            }
        }

        /// <summary>
        /// Fills the caller's query in place. Rows are grouped by IDCAMPANHAMARKETINGACAO and,
        /// within each action, sorted newest DATAHORA first, so the first row seen for an action is
        /// its latest status.
        /// </summary>
        private void PreparaSQLGetByIDCampanhaMarketingParceiros(long IDCampanhaMarketingParceiros, ISQLQuery oSQL)
        {
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes("C") + @"
                                FROM CAMPANHAMARKETINGPARCEIROSACAOSTATUS C
                              WHERE C.IDCAMPANHAMARKETINGPARCEIROS = @IDCAMPANHAMARKETINGPARCEIROS
                              ORDER BY C.IDCAMPANHAMARKETINGACAO, C.DATAHORA DESC";

            oSQL.ParamByName["IDCAMPANHAMARKETINGPARCEIROS"] = IDCampanhaMarketingParceiros;
        }
    }
}
