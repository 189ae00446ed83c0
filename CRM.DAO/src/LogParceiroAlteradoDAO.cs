/*
 * Tracks changed partner records that have not been sent yet.
 * GetParceirosPendentesLogParceiroAlterado reads the rows with ENVIADO = 0, and the caller then
 * passes their IDs to AlterarRegistrosUtilizados, which sets ENVIADO = 1 so later reads skip them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class LogParceiroAlteradoDAO : AbstractDAO<LogParceiroAlterado>
    {
        public LogParceiroAlteradoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public async Task<List<LogParceiroAlterado>> GetParceirosPendentesLogParceiroAlterado()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @" SELECT " + GetStringPersistableAttributes() + @"  
                                    FROM LOGPARCEIROALTERADO 
                                    WHERE ENVIADO = 0";
                return await oSQL.OpenAsync<LogParceiroAlterado>();
            }
        }

        /// <summary>
        /// The IDs are joined into the IN list, so callers should pass at least one ID, because an
        /// empty array gives an empty IN list. The affected row count from ExecSQL is not checked.
        /// </summary>
        public void AlterarRegistrosUtilizados(long[] IDsLogParceiroAlterado)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @" UPDATE LOGPARCEIROALTERADO SET ENVIADO = 1 
                                    WHERE IDLOGPARCEIROALTERADO IN (" + string.Join(", ", IDsLogParceiroAlterado) + ")";
                oSQL.ExecSQL();
            }
        }
    }
}
