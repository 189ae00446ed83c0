/*
 * Runs a batch of SQL statements split on semicolons, one at a time through one shared query
 * object, skipping blank pieces.
 */
using System;
using System.Collections.Generic;
using CRM.DAO.contexto;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class DCSqlAjustesDAO : AbstractDAO<ControleSincronizacao>
    {
        public static List<string> TableList = new List<string>();

        public DCSqlAjustesDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(null, null)
        {
        }

        public void ExecutarAjustes(string sql)
        {
            using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                var sqls = sql.Split(';');
                if (sqls?.Length > 0)
                {
                    for (int i = 0; i < sqls.Length; i++)
                    {
                        // Empty or whitespace-only pieces are skipped, such as the one after the
                        // trailing ';' in "A;B;", so no empty statement reaches ExecSQL.
                        if (string.IsNullOrWhiteSpace(sqls[i]))
                            continue;
                        qry.SQL = sqls[i];
                        qry.ExecSQL();
                    }
                }
            }
        }
    }
}
