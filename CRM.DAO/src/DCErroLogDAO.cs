/*
 * Writes one error entry to DCERROLOG, taking the id, sync id, database id, error text and data
 * from the entity and the time from the database.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao {

    public class DCErroLogDAO : AbstractDAO<DCErroLog> {
        public DCErroLogDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public void Salvar(DCErroLog DCErroLog) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB)) {
                //Inserido DBID/SYNCID campos A8201
                oSQL.SQL = @"INSERT 
                                   INTO DCERROLOG (IDDCERROLOG, 
                                                   DATA,
                                                   SYNCID,
                                                   DBID,
                                                   ERRO,
                                                   DADO)
                                 VALUES (@IDDCERROLOG, 
                                         CURRENT_TIMESTAMP, 
                                         @SYNCID, 
                                         @DBID,
                                         @ERRO, 
                                         @DADO)";

                oSQL.ParamByName["IDDCERROLOG"] = DCErroLog.IDDCErroLog;
                oSQL.ParamByName["SYNCID"] = DCErroLog.SyncID;
                oSQL.ParamByName["DBID"] = DCErroLog.DbId;
                oSQL.ParamByName["ERRO"] = DCErroLog.Erro;
                oSQL.ParamByName["DADO"] = DCErroLog.Dado;
                
                oSQL.ExecSQL();
            }
        }
    }
}
