/*
 * Reads stock cycles from the ESTOQUECICLO table. Lookups go by primary key (sync or async), by
 * the CODIGO column, or by which cycles are current today. Each method builds its own query object
 * on the DAO's TransactionDB inside a using block, so the query is disposed once its rows are
 * read. Filter values are bound as parameters, and only the optional row limit is written into the
 * SQL text.
 */
#region libs

using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

#endregion libs

namespace CRM.DAO.dao
{
    /// <summary>
    /// Métodos de Acesso a Informações da tabela EstoqueCiclo relacionados
    /// </summary>    
    public class EstoqueCicloDAO : AbstractDAO<EstoqueCiclo>
    {
        public EstoqueCicloDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public async Task<List<EstoqueCiclo>> GetEstoqueCicloVigentesAsync(int? Limit = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string value = "";
                // GetValueOrDefault turns null into 0, so null, zero and negative limits add no
                // LIMIT clause. Limit.Value is only read once it is known to be above zero; for
                // example, Limit = 5 appends " LIMIT 5".
                if (Limit.GetValueOrDefault() > 0)
                {
                    value = string.Format(" LIMIT {0}", Limit.Value);
                }
                // COALESCE treats a missing start or end date as today, so a cycle with neither
                // date always counts as current. The start date is reduced to a date with DATE(),
                // while the end date is compared as stored. Only the ID and description columns
                // are selected.
                oSQL.SQL = "SELECT EC.IDESTOQUECICLO, \r\n                                     EC.DESCRICAO\r\n                           FROM ESTOQUECICLO EC\t                      \r\n                          WHERE CURRENT_DATE BETWEEN DATE(COALESCE(EC.DATAINICIOVIGENCIA, CURRENT_DATE)) AND COALESCE(EC.DATAFIMVIGENCIA, CURRENT_DATE) " + value;
                return await oSQL.OpenAsync<EstoqueCiclo>();
            }
        }

        /// <summary>
        /// Primary-key read. The column list comes from GetStringPersistableAttributes with no
        /// alias, because only one table is queried.
        /// </summary>
        public EstoqueCiclo Get(long IDEstoqueCiclo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes(null) +
                           "       FROM ESTOQUECICLO\t                      \r\n" +
                           "      WHERE IDESTOQUECICLO = @IDESTOQUECICLO";
                oSQL.ParamByName["IDESTOQUECICLO"] = IDEstoqueCiclo;
                return oSQL.OpenFirstOrDefault<EstoqueCiclo>();
            }
        }

        /// <summary>
        /// Async twin of Get with identical SQL, so any change to one query must be mirrored in the
        /// other.
        /// </summary>
        public async Task<EstoqueCiclo> GetAsync(long IDEstoqueCiclo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes(null) +
                           "       FROM ESTOQUECICLO\t                      \r\n" +
                           "      WHERE IDESTOQUECICLO = @IDESTOQUECICLO";
                oSQL.ParamByName["IDESTOQUECICLO"] = IDEstoqueCiclo;
                return await oSQL.OpenFirstOrDefaultAsync<EstoqueCiclo>();
            }
        }

        #region Ciclo Vigentes
        /// <summary>
        /// Matches CODIGO against the given key. The query has no ORDER BY, so if several cycles
        /// share a code, which row comes back first is not fixed by the SQL.
        /// </summary>
        public async Task<EstoqueCiclo> GetCicloPorChaveSafraAsyc(string ChaveSafra)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes(null) +
                           "       FROM ESTOQUECICLO\t                      \r\n" +
                           "      WHERE CODIGO = @CHAVESAFRA ";
                oSQL.ParamByName["CHAVESAFRA"] = ChaveSafra;
                return await oSQL.OpenFirstOrDefaultAsync<EstoqueCiclo>();
            }
        }
        #endregion Ciclo Vigentes
    }
}
