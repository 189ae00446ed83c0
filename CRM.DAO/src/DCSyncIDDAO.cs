/*
 * Reads and overwrites the sync id stored in DCSYNCID.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;

namespace CRM.DAO.dao {
    public class DCSyncIDDAO : AbstractDAO<DCSyncID> {
        public DCSyncIDDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) {}

        public DCSyncID GetMax() {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true)) {
                // MAX keeps the result to a single row even if the table holds several.
                oSQL.SQL = @"SELECT MAX(SYNCID) AS SYNCID FROM DCSYNCID";

                return oSQL.OpenFirstOrDefault<DCSyncID>();
            }
        }

        public void AtualizarSyncID(Int64 SyncID) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB)) {
                // With no WHERE clause, every row of DCSYNCID is set to the given value.
                oSQL.SQL = @"UPDATE DCSYNCID SET SYNCID = @SYNCID";

                oSQL.ParamByName["SYNCID"] = SyncID;

                oSQL.ExecSQL();
            }
        }
    }
}
