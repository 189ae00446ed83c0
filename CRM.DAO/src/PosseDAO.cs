/*
 * Reads Posse records from the POSSE table by id, in a blocking and an awaitable form that run the
 * same parameterized query and return the first matching row, or the default when none exists.
 */
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PosseDAO : AbstractDAO<Posse>
    {
        public PosseDAO(DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        /// <summary>
        /// Builds its own SELECT instead of calling the base GetGeneric, taking the column list
        /// from GetStringPersistableAttributes.
        /// </summary>
        public Posse Get(long IDPosse)
        {
            using (DAO.interfaces.ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                SQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM POSSE
                           WHERE IDPOSSE = @IDPOSSE";
                SQL.ParamByName["IDPOSSE"] = IDPosse;
                return SQL.OpenFirstOrDefault<Posse>();
            }
        }

        public async Task<Posse> GetAsync(long IDPosse)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM POSSE
                           WHERE IDPOSSE = @IDPOSSE";
                oSQL.ParamByName["IDPOSSE"] = IDPosse;
                // The await sits inside the using block, so the query is disposed only after the
                // row has been read.
                return await oSQL.OpenFirstOrDefaultAsync<Posse>();
            }
        }
    }
}
