/*
 * Reads DespesasMarketing rows: by id, synchronously or asynchronously with identical SQL, and as
 * a list of the active ones ordered by description.
 */
namespace CRM.DAO.dao
{
    using CRM.DAO.interfaces;
    using CRM.Entidades.entidades;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public class DespesasMarketingDAO : AbstractDAO<DespesasMarketing>
    {
        public DespesasMarketingDAO(ITransactionDB transactionDB = null, DralaTraController Controller = null) :
            base(transactionDB, Controller)
        {
        }

        /// <summary>
        /// OpenFirstOrDefault yields null when no row has this id.
        /// </summary>
        public DespesasMarketing Get(long IDDespesaMarketing)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM DESPESASMARKETING
                           WHERE IDDESPESAMARKETING = @IDDESPESAMARKETING";

                oSQL.ParamByName["IDDESPESAMARKETING"] = IDDespesaMarketing;

                return oSQL.OpenFirstOrDefault<DespesasMarketing>();
            }
        }

        public async Task<DespesasMarketing> GetAsync(long IDDespesaMarketing)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM DESPESASMARKETING
                           WHERE IDDESPESAMARKETING = @IDDESPESAMARKETING";

                oSQL.ParamByName["IDDESPESAMARKETING"] = IDDespesaMarketing;

                return await oSQL.OpenFirstOrDefaultAsync<DespesasMarketing>();
            }
        }
        /// <summary>
        /// Returns only rows with ATIVO = 1, sorted by DESCRICAO.
        /// </summary>
        public List<DespesasMarketing> GetListDespesasMarketing()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM DESPESASMARKETING WHERE ATIVO = 1  ORDER BY DESCRICAO";

                return oSQL.Open<DespesasMarketing>();
            }
        }
    }
}
