/*
 * Reads and writes CAMPANHAMARKETINGOBJETIVOITEM rows for a marketing campaign objective. Each
 * query opens its own ISQLQuery on the DAO's TransactionDB and disposes it once the rows are read.
 * The list and single-row reads come in synchronous and async pairs that build identical SQL, so a
 * change to one must be copied to its twin. Saving and removal are handed to the AbstractDAO base
 * methods SaveChanges, SaveChangesAsync and Remove.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class CampanhaMarketingObjetivoItemDAO : AbstractDAO<CampanhaMarketingObjetivoItem>
    {
        public CampanhaMarketingObjetivoItemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        /// <summary>
        /// The filter is added only for a positive ID. GetList(5) returns the items of objective 5,
        /// while GetList(0) or a negative value sends the bare SELECT and returns every item in the
        /// table. The parameter is bound only in the filtered branch, which is the only branch that
        /// adds its placeholder.
        /// </summary>
        public System.Collections.Generic.List<CampanhaMarketingObjetivoItem> GetList(long IDCampanhaMarketingObjetivo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("C") + @"
                                FROM CAMPANHAMARKETINGOBJETIVOITEM C";

                if (IDCampanhaMarketingObjetivo > 0)
                {
                    oSQL.SQL += @" WHERE C.IDCAMPANHAMARKETINGOBJETIVO = @IDCAMPANHAMARKETINGOBJETIVO";

                    oSQL.ParamByName["IDCAMPANHAMARKETINGOBJETIVO"] = IDCampanhaMarketingObjetivo;
                }

                return oSQL.Open<CampanhaMarketingObjetivoItem>();
            }
        }
        /// <summary>
        /// Async twin of GetList with the same rule: an ID of zero or less drops the WHERE clause
        /// and loads the whole table.
        /// </summary>
        public async System.Threading.Tasks.Task<System.Collections.Generic.List<CampanhaMarketingObjetivoItem>> GetListAsync(long IDCampanhaMarketingObjetivo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("C") + @"
                                FROM CAMPANHAMARKETINGOBJETIVOITEM C";

                if (IDCampanhaMarketingObjetivo > 0)
                {
                    oSQL.SQL += @" WHERE C.IDCAMPANHAMARKETINGOBJETIVO = @IDCAMPANHAMARKETINGOBJETIVO";

                    oSQL.ParamByName["IDCAMPANHAMARKETINGOBJETIVO"] = IDCampanhaMarketingObjetivo;
                }

                return await oSQL.OpenAsync<CampanhaMarketingObjetivoItem>();
            }
        }
        /// <summary>
        /// Both keys must match, so an item ID paired with a different objective's ID finds no row;
        /// the single row is read with OpenFirstOrDefault.
        /// </summary>
        public CampanhaMarketingObjetivoItem Get(long IDCampanhaMarketingObjetivoItem, long IDCampanhaMarketingObjetivo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM CAMPANHAMARKETINGOBJETIVOITEM 
                               WHERE IDCAMPANHAMARKETINGOBJETIVOITEM = @IDCAMPANHAMARKETINGOBJETIVOITEM AND IDCAMPANHAMARKETINGOBJETIVO = @IDCAMPANHAMARKETINGOBJETIVO";

                oSQL.ParamByName["IDCAMPANHAMARKETINGOBJETIVOITEM"] = IDCampanhaMarketingObjetivoItem;
                oSQL.ParamByName["IDCAMPANHAMARKETINGOBJETIVO"] = IDCampanhaMarketingObjetivo;

                return oSQL.OpenFirstOrDefault<CampanhaMarketingObjetivoItem>();
            }
        }
        /// <summary>
        /// Async form of Get with the same two-key filter.
        /// </summary>
        public async System.Threading.Tasks.Task<CampanhaMarketingObjetivoItem> GetAsync(long IDCampanhaMarketingObjetivoItem, long IDCampanhaMarketingObjetivo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM CAMPANHAMARKETINGOBJETIVOITEM 
                               WHERE IDCAMPANHAMARKETINGOBJETIVOITEM = @IDCAMPANHAMARKETINGOBJETIVOITEM AND IDCAMPANHAMARKETINGOBJETIVO = @IDCAMPANHAMARKETINGOBJETIVO";

                oSQL.ParamByName["IDCAMPANHAMARKETINGOBJETIVOITEM"] = IDCampanhaMarketingObjetivoItem;
                oSQL.ParamByName["IDCAMPANHAMARKETINGOBJETIVO"] = IDCampanhaMarketingObjetivo;

                return await oSQL.OpenFirstOrDefaultAsync<CampanhaMarketingObjetivoItem>();
            }
        }
        /// <summary>
        /// Persistence, including any key handling, is left to the base SaveChanges; unlike
        /// CampanhaMarketingParceirosAcaoStatusDAO, no ID is assigned here before saving.
        /// </summary>
        public void Salvar(CampanhaMarketingObjetivoItem CampanhaMarketingObjetivoItem)
        {
            SaveChanges(CampanhaMarketingObjetivoItem);
        }
        public async Task SalvarAsync(CampanhaMarketingObjetivoItem CampanhaMarketingObjetivoItem)
        {
            await SaveChangesAsync(CampanhaMarketingObjetivoItem);
        }
		/// <summary>
		/// The parameter carries the item's ID, not an entity, and is passed straight to the base
		/// Remove.
		/// </summary>
		public void Remover(long CampanhaMarketingObjetivoItem)
		{
            Remove(CampanhaMarketingObjetivoItem);
		}
    }
}
