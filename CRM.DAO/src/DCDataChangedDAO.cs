/*
 * Records one data-change entry in DCDATACHANGED and picks the column set from the running context
 * type. Salvar switches on Contexto.Instance.Tipo and calls one of two private inserts that share
 * the same six sync columns. The Web path also stamps the insert time and stores the user and
 * origin. Any other context type throws InvalidOperationException before anything is written.
 */
using CRM.DAO.contexto;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;

namespace CRM.DAO.dao {
    public class DCDataChangedDAO : AbstractDAO<DCDataChanged> {
        public DCDataChangedDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public void Salvar(DCDataChanged DCDataChanged) {
            switch(Contexto.Instance.Tipo) {
                case TipoContexto.Web:
                    this.SalvarWeb(DCDataChanged);
                    break;
                case TipoContexto.Smart:
                    this.SalvarSmart(DCDataChanged);
                    break;
                default:
                    // A context other than Web or Smart reaches this throw, so a new TipoContexto
                    // value needs a matching case here.
                    throw new InvalidOperationException();
            }
        }

        private void SalvarWeb(DCDataChanged DCDataChanged) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB)) {
                // DATACADASTRO comes from CURRENT_TIMESTAMP on the server, so the entity carries
                // no date for it and the value follows the database clock, not the application's.
                oSQL.SQL = @"INSERT INTO DCDATACHANGED (SYNCID, ID, TABLENAME, COMMAND, DBID, XML, DATACADASTRO, IDUSUARIO, ORIGEM)
                                VALUES(@SYNCID, @ID, @TABLENAME, @COMMAND, @DBID, @XML, CURRENT_TIMESTAMP, @IDUSUARIO, @ORIGEM)";

                oSQL.ParamByName["SYNCID"] = DCDataChanged.SyncID;
                oSQL.ParamByName["ID"] = DCDataChanged.ID;
                oSQL.ParamByName["TABLENAME"] = DCDataChanged.TableName;
                oSQL.ParamByName["COMMAND"] = DCDataChanged.Command;
                oSQL.ParamByName["DBID"] = DCDataChanged.DbID;
                oSQL.ParamByName["XML"] = DCDataChanged.Xml;
                oSQL.ParamByName["IDUSUARIO"] = DCDataChanged.IDUsuario;
                oSQL.ParamByName["ORIGEM"] = DCDataChanged.Origem;
                
                oSQL.ExecSQL();
            }
        }
        private void SalvarSmart(DCDataChanged DCDataChanged) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB)) {
                // IDUSUARIO, ORIGEM and DATACADASTRO are left out here, so on the Smart side those
                // columns get whatever the table defines for them.
                oSQL.SQL = @"INSERT INTO DCDATACHANGED (SYNCID, ID, TABLENAME, COMMAND, DBID, XML)
                                VALUES(@SYNCID, @ID, @TABLENAME, @COMMAND, @DBID, @XML)";

                oSQL.ParamByName["SYNCID"] = DCDataChanged.SyncID;
                oSQL.ParamByName["ID"] = DCDataChanged.ID;
                oSQL.ParamByName["TABLENAME"] = DCDataChanged.TableName;
                oSQL.ParamByName["COMMAND"] = DCDataChanged.Command;
                oSQL.ParamByName["DBID"] = DCDataChanged.DbID;
                oSQL.ParamByName["XML"] = DCDataChanged.Xml;

                oSQL.ExecSQL();
            }
        }
    }
}
