/*
 * Reads influence-degree records from the GRAUDEINFLUENCIA table, by one key, by a set of keys, or
 * all active ones. Each public reader opens its own query object from Contexto.Util, bound to the
 * DAO's TransactionDB. It then fills in the SQL, for the keyed reads through a private preparer,
 * and maps the result rows to Graudeinfluencia. Each sync/async pair calls the same preparer, so
 * both forms always run identical SQL. The selected columns come from the base class's
 * GetStringPersistableAttributes.
 */
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// DAO Class de Grau de Influência
    /// </summary>
    public class GrauDeInfluenciaDAO : AbstractDAO<Graudeinfluencia>
    {
        /// <summary>
        /// Constructor da GrauDeInfluenciaDAO
        /// </summary>
        public GrauDeInfluenciaDAO(CRM.DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        #region GET
        /// <summary>
        /// Obtém um registro pela chave primária
        /// </summary>
        /// <param name="IDGrauDeInfluencia"></param>
        public Graudeinfluencia Get(long IDGrauDeInfluencia)
        {
            // The using block disposes the query object once the result has been read.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(IDGrauDeInfluencia, oSQL);
                // Yields the first mapped row, or the type's default (null for this class) when no
                // row has the key.
                return oSQL.OpenFirstOrDefault<Graudeinfluencia>();
            }
        }

        /// <summary>
        /// Obtém um registro pela chave primária
        /// </summary>
        /// <param name="IDGrauDeInfluencia"></param>
        public async Task<Graudeinfluencia> GetAsync(long IDGrauDeInfluencia)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(IDGrauDeInfluencia, oSQL);
                // The await sits inside the using block, so the query object is disposed only
                // after the asynchronous read has finished.
                return await oSQL.OpenFirstOrDefaultAsync<Graudeinfluencia>();
            }
        }

        /// <summary>
        /// Obtém uma lista de registros pelas chaves primárias
        /// </summary>
        /// <param name="ListaIDGrauDeInfluencia"></param>
        public List<Graudeinfluencia> GetByList(long[] ListaIDGrauDeInfluencia)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLByList(ListaIDGrauDeInfluencia, oSQL);
                return oSQL.Open<Graudeinfluencia>();
            }
        }

        /// <summary>
        /// Obtém uma lista de registros pelas chaves primárias
        /// </summary>
        /// <param name="ListaIDGrauDeInfluencia"></param>
        public async Task<List<Graudeinfluencia>> GetByListAsync(long[] ListaIDGrauDeInfluencia)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLByList(ListaIDGrauDeInfluencia, oSQL);
                return await oSQL.OpenAsync<Graudeinfluencia>();
            }
        }

        private void PreparaSQLGet(long IDGrauDeInfluencia, CRM.DAO.interfaces.ISQLQuery oSQL)
        {
            // The key is bound as a named parameter, not written into the SQL text.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM GRAUDEINFLUENCIA 
                                WHERE IDGRAUDEINFLUENCIA = @IDGRAUDEINFLUENCIA";
            oSQL.ParamByName["IDGRAUDEINFLUENCIA"] = IDGrauDeInfluencia;
        }

        private void PreparaSQLByList(long[] ListaIDGrauDeInfluencia, CRM.DAO.interfaces.ISQLQuery oSQL)
        {
            // Each key is written into the SQL as literal text and no parameter is bound; for
            // example, [3, 7] produces "IN (3, 7)".
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM GRAUDEINFLUENCIA 
                                WHERE IDGRAUDEINFLUENCIA IN (" + string.Join(", ", ListaIDGrauDeInfluencia) + ")";
        }
        #endregion

        public List<Graudeinfluencia> GetAtivos()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Filters only on ATIVO = 1 and has no ORDER BY, so rows come back in whatever
                // order the database returns them.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM GRAUDEINFLUENCIA 
                                WHERE ATIVO = 1";
                return oSQL.Open<Graudeinfluencia>();
            }
        }
    }
}
