/*
 * Appends one DCDATABASELOG row holding a log text along with the sync id and database id it
 * belongs to. The statement sets no date column and reads nothing back.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao {
    public class DCDatabaseLogDAO : AbstractDAO<DCDatabaseLog> {
        public DCDatabaseLogDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public void Salvar(DCDatabaseLog DCDatabaseLog) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB)) {
                oSQL.SQL = @"INSERT INTO DCDATABASELOG (LOG, SYNCID, DBID)
                            VALUES(@LOG, @SYNCID, @DBID)";

                oSQL.ParamByName["LOG"] = DCDatabaseLog.Log;
                oSQL.ParamByName["SYNCID"] = DCDatabaseLog.SyncID;
                oSQL.ParamByName["DBID"] = DCDatabaseLog.DbID;

                oSQL.ExecSQL();
            }
        }
    }
}
