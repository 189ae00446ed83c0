/*
 * Returns the latest DATAHORAFIM across all of DCLOGSTATE, with no filter, and an empty table
 * makes MAX return NULL, giving null. Saving and all other operations come from the base DAO.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;

namespace CRM.DAO.dao {

    public class DCLogStateDAO : AbstractDAO<DCLogstate> {

        public DCLogStateDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public async System.Threading.Tasks.Task<DateTime?> GetUltimaDataHoraFimAsync() {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true)) {
                oSQL.SQL = @"SELECT MAX(DATAHORAFIM) AS DATAHORAFIM FROM DCLOGSTATE";

                return await oSQL.OpenFirstOrDefaultAsync<DateTime?>();
            }
        }
    }
}
