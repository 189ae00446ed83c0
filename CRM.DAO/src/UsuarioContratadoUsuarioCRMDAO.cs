/*
 * Loads the USUARIOCONTRATADOUSUARIOCRM rows linked to one UsuarioContratado ID, in a blocking and
 * an awaitable form. Both open a fresh query on the current TransactionDB and let
 * PreparaSQLGetByUsuarioContratado set the SQL and its parameter. They then map every matching row
 * into a list.
 */
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace CRM.DAO.dao
{
	public class UsuarioContratadoUsuarioCRMDAO : AbstractDAO<UsuarioContratadoUsuarioCRM>
    {
		public UsuarioContratadoUsuarioCRMDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
		{ }

		public List<UsuarioContratadoUsuarioCRM> GetListByUsuarioContratado(long IDUsuarioContratado)
		{
			using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSQLGetByUsuarioContratado(IDUsuarioContratado, oSQL);
				return oSQL.Open<UsuarioContratadoUsuarioCRM>();
			}
		}

		public async Task<List<UsuarioContratadoUsuarioCRM>> GetListByUsuarioContratadoAsync(long IDUsuarioContratado)
		{
			using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSQLGetByUsuarioContratado(IDUsuarioContratado, oSQL);
				return await oSQL.OpenAsync<UsuarioContratadoUsuarioCRM>();
			}
		}

		private void PreparaSQLGetByUsuarioContratado(long IDUsuarioContratado, interfaces.ISQLQuery oSQL)
		{
			oSQL.SQL = "SELECT " + GetStringPersistableAttributes(null) + @"
                            FROM USUARIOCONTRATADOUSUARIOCRM 
                            WHERE IDUSUARIOCONTRATADO = @IDUSUARIOCONTRATADO ";
			// The ID goes in as a named parameter rather than into the SQL text, so the statement
			// text is the same for every ID.
			oSQL.ParamByName["IDUSUARIOCONTRATADO"] = IDUsuarioContratado;
		}
    }
}
