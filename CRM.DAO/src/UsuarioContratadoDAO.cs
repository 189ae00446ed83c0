/*
 * Reads rows of the USUARIOCONTRATADO table as UsuarioContratado entities. Each public method
 * opens a fresh query on the current TransactionDB and lets PreparaSQLGet build the shared column
 * list and table. It then maps the result: the single-row methods add a LIMIT clause, while the
 * list method returns every row.
 */
using CRM.Entidades.entidades;
using System;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class UsuarioContratadoDAO : AbstractDAO<UsuarioContratado>
    {

        public UsuarioContratadoDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {}

        /// <summary>
        /// First adds LIMIT 1, and with no WHERE or ORDER BY the database decides which row comes
        /// back.
        /// </summary>
        private void PreparaSQLGet(interfaces.ISQLQuery oSQL, Boolean First)
        {
            oSQL.SQL = "SELECT " +
                       GetStringPersistableAttributes(null) + @"
                            FROM USUARIOCONTRATADO ";
            if (First)
                oSQL.SQL += "LIMIT 1";
        }

        public UsuarioContratado GetFirst()
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, true);
                return oSQL.OpenFirstOrDefault<UsuarioContratado>();
            }
        }

        public async Task<UsuarioContratado> GetFirstAsync()
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, true);
                // Awaiting inside the using block keeps the query open until the read finishes;
                // returning the task unawaited would dispose it first.
                return await oSQL.OpenFirstOrDefaultAsync<UsuarioContratado>();
            }
        }

		public System.Collections.Generic.List<UsuarioContratado> GetList()
		{
			using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSQLGet(oSQL, false);
				return oSQL.Open<UsuarioContratado>();
			}
		}
    }
}
