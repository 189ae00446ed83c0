/*
 * Reads a user's cost-centre rows from USUARIOCENTRODECUSTO, selecting the entity's persistable
 * columns without a table alias, filtered by IDUSUARIO.
 */
using System.Collections.Generic;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
	public class UsuarioCentroDeCustoDAO : AbstractDAO<Usuariocentrodecusto>
	{
		public UsuarioCentroDeCustoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

		public List<Usuariocentrodecusto> GetPorIdUsuarioParaCopia(long IDUsuario)
		{
			using (ISQLQuery lSQLQry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				lSQLQry.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM USUARIOCENTRODECUSTO
                               WHERE IDUSUARIO = @IDUSUARIO";

				lSQLQry.ParamByName["IDUSUARIO"] = IDUsuario;

				return lSQLQry.Open<Usuariocentrodecusto>();
			}
		}
	}
}
