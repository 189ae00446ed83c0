/*
 * Inserts one DCANALISALOG row per call, writing the entity's Iddcanalisalog into the IDTABLE
 * column and its TableName into TABLENAME, within the DAO's transaction. Nothing is read back from
 * the table.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao {

    public class DCAnalisaLogDAO : AbstractDAO<DCAnalisaLog> {
        public DCAnalisaLogDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public void Salvar(DCAnalisaLog DCAnalisaLog) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB)) {
                oSQL.SQL = @"INSERT INTO DCANALISALOG (IDTABLE, TABLENAME) VALUES (@IDTABLE, @TABLENAME)";

                oSQL.ParamByName["IDTABLE"] = DCAnalisaLog.Iddcanalisalog;
                oSQL.ParamByName["TABLENAME"] = DCAnalisaLog.TableName;

                oSQL.ExecSQL();
            }
        }
    }
}
