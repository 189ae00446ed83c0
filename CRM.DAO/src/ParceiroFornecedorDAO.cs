/*
 * Reads and writes supplier-link rows of the PARCEIROFORNECEDOR table. Each read opens its own
 * ISQLQuery through Contexto.Util on the DAO's TransactionDB. It selects the column list the base
 * class builds for the entity, binds named parameters, and maps the rows to ParceiroFornecedor
 * before the using block disposes the query. Saving and removal are handed to the inherited
 * SaveChanges and Remove.
 */
#region

using System;
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

#endregion

namespace CRM.DAO.dao {
    public class ParceiroFornecedorDAO : AbstractDAO<ParceiroFornecedor> {
        #region Constructors

        /// <summary>
        /// Both arguments are optional and go straight to the base class, which keeps the
        /// TransactionDB that every query here is opened on.
        /// </summary>
        public ParceiroFornecedorDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) {
        }

        #endregion

        #region Methods

        public ParceiroFornecedor Get(long ID) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM PARCEIROFORNECEDOR 
                               WHERE IDPARCEIROFORNECEDOR = @IDPARCEIROFORNECEDOR";
                oSQL.ParamByName["IDPARCEIROFORNECEDOR"] = ID;
                return oSQL.OpenFirstOrDefault<ParceiroFornecedor>();
            }
        }

        /// <summary>
        /// Has no WHERE clause, so it loads every row of the table.
        /// </summary>
        public List<ParceiroFornecedor> GetList() {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM PARCEIROFORNECEDOR ";
                return oSQL.Open<ParceiroFornecedor>();
            }
        }

        public List<ParceiroFornecedor> GetListPorParceiro(long IDParceiro) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM PARCEIROFORNECEDOR
                               WHERE IDPARCEIRO = @IDPARCEIRO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return oSQL.Open<ParceiroFornecedor>();
            }
        }

        /// <summary>
        /// Unlike the synchronous GetListPorParceiro, this keeps only rows whose validity window
        /// contains today, after the window is widened by one year on each side.
        /// </summary>
        public async System.Threading.Tasks.Task<List<ParceiroFornecedor>> GetListPorParceiroAsync(long IDParceiro) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM PARCEIROFORNECEDOR
                               WHERE IDPARCEIRO = @IDPARCEIRO
                                ";
                // Both branches apply the same rule in two SQL dialects: interval arithmetic in
                // one and the DATE(value, modifier) form in the other. With start S and end E, a
                // row is listed from one year before S to one year after E. A null bound is
                // replaced by today, so a row with no dates at all always passes.
                if (Contexto.Instance.ContextoWeb()) {
                    oSQL.SQL +=
                        @" AND CURRENT_DATE BETWEEN COALESCE(DATE(PARCEIROFORNECEDOR.DATAINICIOVIGENCIA - INTERVAL '1 year'), CURRENT_DATE) AND COALESCE(DATE(PARCEIROFORNECEDOR.DATAFIMVIGENCIA + INTERVAL '1 year'), CURRENT_DATE) ";
                }
                else {
                    oSQL.SQL += @" AND CURRENT_DATE BETWEEN COALESCE(DATE(PARCEIROFORNECEDOR.DATAINICIOVIGENCIA,'-1 YEAR'), CURRENT_DATE) AND COALESCE(DATE(PARCEIROFORNECEDOR.DATAFIMVIGENCIA,'+1 YEAR'), CURRENT_DATE) ";
                }
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                // The await sits inside the using block, so the query is disposed only after the
                // rows have been read.
                return await oSQL.OpenAsync<ParceiroFornecedor>(false);
            }
        }

        public List<ParceiroFornecedor> GetListPorClasseDeProduto(long IDClasseDeProduto) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM PARCEIROFORNECEDOR
                               WHERE IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO";
                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;
                return oSQL.Open<ParceiroFornecedor>();
            }
        }

        public void Salvar(ParceiroFornecedor Parceirofornecedor) {
            SaveChanges(Parceirofornecedor);
        }

        public void Remover(long IDParceiroFornecedor) {
            Remove(IDParceiroFornecedor);
        }

        #endregion
    }
}
