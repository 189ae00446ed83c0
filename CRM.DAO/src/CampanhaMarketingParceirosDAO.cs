/*
 * Reads and saves the partner rows of a marketing campaign in CAMPANHAMARKETINGPARCEIROS. Each
 * method opens and disposes its own ISQLQuery on the shared TransactionDB. The list and single-row
 * reads are paired sync and async methods with identical SQL, while Salvar and Remover delegate to
 * the AbstractDAO base and have no async counterpart here.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class CampanhaMarketingParceirosDAO : AbstractDAO<CampanhaMarketingParceiros>
    {
        public CampanhaMarketingParceirosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        /// <summary>
        /// A positive IDCampanhaMarketing restricts the rows to that campaign and binds the
        /// parameter. Zero or a negative value, for example GetList(0), leaves out the WHERE clause
        /// and returns the partners of every campaign.
        /// </summary>
        public System.Collections.Generic.List<CampanhaMarketingParceiros> GetList(long IDCampanhaMarketing)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("C") + @"
                                FROM CAMPANHAMARKETINGPARCEIROS C";

                if (IDCampanhaMarketing > 0)
                {
                    oSQL.SQL += @" WHERE C.IDCAMPANHAMARKETING = @IDCAMPANHAMARKETING";

                    oSQL.ParamByName["IDCAMPANHAMARKETING"] = IDCampanhaMarketing;
                }

                return oSQL.Open<CampanhaMarketingParceiros>();
            }
        }
        /// <summary>
        /// Async version of GetList; keep its SQL and the positive-ID rule identical to the
        /// synchronous one.
        /// </summary>
        public async System.Threading.Tasks.Task<System.Collections.Generic.List<CampanhaMarketingParceiros>> GetListAsync(long IDCampanhaMarketing)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("C") + @"
                                FROM CAMPANHAMARKETINGPARCEIROS C";

                if (IDCampanhaMarketing > 0)
                {
                    oSQL.SQL += @" WHERE C.IDCAMPANHAMARKETING = @IDCAMPANHAMARKETING";

                    oSQL.ParamByName["IDCAMPANHAMARKETING"] = IDCampanhaMarketing;
                }

                return await oSQL.OpenAsync<CampanhaMarketingParceiros>();
            }
        }
        /// <summary>
        /// The row must match both the partner-link ID and the campaign ID, so a link that belongs
        /// to another campaign is not found; the first match is read with OpenFirstOrDefault.
        /// </summary>
        public CampanhaMarketingParceiros Get(long IDCampanhaMarketingParceiros, long IDCampanhaMarketing)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM CAMPANHAMARKETINGPARCEIROS 
                               WHERE IDCAMPANHAMARKETINGPARCEIROS = @IDCAMPANHAMARKETINGPARCEIROS AND IDCAMPANHAMARKETING = @IDCAMPANHAMARKETING";

                oSQL.ParamByName["IDCAMPANHAMARKETINGPARCEIROS"] = IDCampanhaMarketingParceiros;
                oSQL.ParamByName["IDCAMPANHAMARKETING"] = IDCampanhaMarketing;

                return oSQL.OpenFirstOrDefault<CampanhaMarketingParceiros>();
            }
        }
        /// <summary>
        /// Async counterpart of Get using the same two-key WHERE clause.
        /// </summary>
        public async System.Threading.Tasks.Task<CampanhaMarketingParceiros> GetAsync(long IDCampanhaMarketingParceiros, long IDCampanhaMarketing)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM CAMPANHAMARKETINGPARCEIROS 
                               WHERE IDCAMPANHAMARKETINGPARCEIROS = @IDCAMPANHAMARKETINGPARCEIROS AND IDCAMPANHAMARKETING = @IDCAMPANHAMARKETING";

                oSQL.ParamByName["IDCAMPANHAMARKETINGPARCEIROS"] = IDCampanhaMarketingParceiros;
                oSQL.ParamByName["IDCAMPANHAMARKETING"] = IDCampanhaMarketing;

                return await oSQL.OpenFirstOrDefaultAsync<CampanhaMarketingParceiros>();
            }
        }
        /// <summary>
        /// No key is generated here; the entity is passed as it is to the base SaveChanges.
        /// </summary>
        public void Salvar(CampanhaMarketingParceiros CampanhaMarketingParceiros)
        {
            SaveChanges(CampanhaMarketingParceiros);
        }
		/// <summary>
		/// Deletes by the link's ID only, through the base Remove; the campaign it belongs to is
		/// not checked.
		/// </summary>
		public void Remover(long IDCampanhaMarketingParceiros)
		{
            Remove(IDCampanhaMarketingParceiros);
		}
    }
}
