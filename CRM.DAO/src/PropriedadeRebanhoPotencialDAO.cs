/*
 * Reads and writes links between a property and a potential herd in PROPRIEDADEREBANHOPOTENCIAL
 * using hand-written SQL with named parameters. Salvar chooses between insert and update by first
 * calling Get on the row's id, and isOperacaoSalvar exposes that same check as a bool. Deletion
 * goes by IDREBANHOPOTENCIAL rather than the row's own id. Each method opens its own query object
 * with the shared TransactionDB.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PropriedadeRebanhoPotencialDAO : AbstractDAO<PropriedadeRebanhoPotencial>
    {
        public PropriedadeRebanhoPotencialDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Performs two round trips: a Get, then either an Inserir that uses the id supplied on the
        /// object, or an Atualizar. The bool returned by either is discarded, so the caller cannot
        /// tell whether a row was actually written.
        /// </summary>
        public void Salvar(PropriedadeRebanhoPotencial PropriedadeRebanhoPotencial)
        {
            if (Get(PropriedadeRebanhoPotencial.IDPropriedadeRebanhoPotencial) == null)
            {
                Inserir(PropriedadeRebanhoPotencial);
                return;
            }
            Atualizar(PropriedadeRebanhoPotencial);
        }

        /// <summary>
        /// Returns true when no row with that id exists, which is exactly when Salvar would insert
        /// instead of update.
        /// </summary>
        public bool isOperacaoSalvar(PropriedadeRebanhoPotencial PropriedadeRebanhoPotencial)
        {
            if (Get(PropriedadeRebanhoPotencial.IDPropriedadeRebanhoPotencial) == null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// OpenFirstOrDefault yields null when no row matches; Salvar and isOperacaoSalvar rely on
        /// that null to pick insertion.
        /// </summary>
        public PropriedadeRebanhoPotencial Get(long IDPropriedadeRebanhoPotencial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT R.IDPROPRIEDADEREBANHOPOTENCIAL,
                                    R.IDPROPRIEDADE,
                                    R.IDREBANHOPOTENCIAL
                               FROM PROPRIEDADEREBANHOPOTENCIAL R 
                              WHERE R.IDPROPRIEDADEREBANHOPOTENCIAL = @IDPROPRIEDADEREBANHOPOTENCIAL";
                oSQL.ParamByName["IDPROPRIEDADEREBANHOPOTENCIAL"] = IDPropriedadeRebanhoPotencial;

                return oSQL.OpenFirstOrDefault<PropriedadeRebanhoPotencial>();
            }
        }

        /// <summary>
        /// Returns every link in the table with no filter, sorted by the link's own id.
        /// </summary>
        public List<PropriedadeRebanhoPotencial> GetPropriedadesRebanhoPotencial()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT R.IDPROPRIEDADEREBANHOPOTENCIAL,
                                    R.IDPROPRIEDADE,
                                    R.IDREBANHOPOTENCIAL
                               FROM PROPRIEDADEREBANHOPOTENCIAL R 
                              ORDER BY R.IDPROPRIEDADEREBANHOPOTENCIAL";

                return oSQL.Open<PropriedadeRebanhoPotencial>();
            }
        }

        /// <summary>
        /// True only when the UPDATE reports exactly one changed row; an id that matches nothing
        /// gives false.
        /// </summary>
        private bool Atualizar(PropriedadeRebanhoPotencial PropriedadeRebanhoPotencial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"UPDATE PROPRIEDADEREBANHOPOTENCIAL SET
                                        IDPROPRIEDADE = @IDPROPRIEDADE,
                                        IDREBANHOPOTENCIAL = @IDREBANHOPOTENCIAL
                                  WHERE IDPROPRIEDADEREBANHOPOTENCIAL = @IDPROPRIEDADEREBANHOPOTENCIAL";
                oSQL.ParamByName["IDPROPRIEDADE"] = PropriedadeRebanhoPotencial.IDPropriedade;
                oSQL.ParamByName["IDREBANHOPOTENCIAL"] = PropriedadeRebanhoPotencial.IDRebanhoPotencial;
                oSQL.ParamByName["IDPROPRIEDADEREBANHOPOTENCIAL"] = PropriedadeRebanhoPotencial.IDPropriedadeRebanhoPotencial;

                return oSQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// The primary key is written explicitly from the object, so the caller must fill
        /// IDPropriedadeRebanhoPotencial before saving.
        /// </summary>
        private bool Inserir(PropriedadeRebanhoPotencial PropriedadeRebanhoPotencial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"INSERT INTO PROPRIEDADEREBANHOPOTENCIAL ( 
                                                                       IDPROPRIEDADEREBANHOPOTENCIAL,
                                                                       IDPROPRIEDADE,
                                                                       IDREBANHOPOTENCIAL
                                                            ) VALUES (
                                                                       @IDPROPRIEDADEREBANHOPOTENCIAL,
                                                                       @IDPROPRIEDADE,
                                                                       @IDREBANHOPOTENCIAL
                                                                     )";
                oSQL.ParamByName["IDPROPRIEDADEREBANHOPOTENCIAL"] = PropriedadeRebanhoPotencial.IDPropriedadeRebanhoPotencial;
                oSQL.ParamByName["IDPROPRIEDADE"] = PropriedadeRebanhoPotencial.IDPropriedade;
                oSQL.ParamByName["IDREBANHOPOTENCIAL"] = PropriedadeRebanhoPotencial.IDRebanhoPotencial;

                return oSQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// Removes every link to that potential herd, across all properties at once; the number of
        /// deleted rows is ignored.
        /// </summary>
        public void Excluir(long IDRebanhoPotencial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"DELETE FROM PROPRIEDADEREBANHOPOTENCIAL WHERE IDREBANHOPOTENCIAL = @IDREBANHOPOTENCIAL";
                oSQL.ParamByName["IDREBANHOPOTENCIAL"] = IDRebanhoPotencial;

                oSQL.ExecSQL();
            }
        }
    }
}
