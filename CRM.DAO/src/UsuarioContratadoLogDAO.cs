/*
 * Lists the USUARIOCONTRATADOLOG rows whose DECRIPTADO column is 0, mapping every persistable
 * column to UsuarioContratadoLog. The filter is a literal in the SQL, so the query takes no
 * parameters.
 */
using System.Collections.Generic;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class UsuarioContratadoLogDAO : AbstractDAO<UsuarioContratadoLog>
    {
        public UsuarioContratadoLogDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public List<UsuarioContratadoLog> GetListParaDecriptar()
        {
            using (ISQLQuery lSQLQry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                lSQLQry.SQL = @"SELECT " + GetStringPersistableAttributes() + @" FROM USUARIOCONTRATADOLOG WHERE DECRIPTADO = 0";
                return lSQLQry.Open<UsuarioContratadoLog>();
            }
        }
    }
}
