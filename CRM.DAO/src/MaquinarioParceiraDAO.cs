/*
 * Loads and saves MaquinarioParceira rows through the AbstractDAO base. Reads build a SELECT of
 * the base class's persistable columns on a fresh ISQLQuery bound to the DAO's TransactionDB.
 * There are sync and async full-table reads and an async lookup by ERP key. Saving is handed to
 * the base SaveChangesAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class MaquinarioParceiraDAO : AbstractDAO<MaquinarioParceira>
    {
        public MaquinarioParceiraDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        : base(TransactionDB, Controller) { }
        public async Task SalvarAsync(MaquinarioParceira MaquinarioParceira)
        {
            await SaveChangesAsync(MaquinarioParceira);
        }

        /// <summary>
        /// No condition follows "WHERE 1 = 1", so every row of MAQUINARIOPARCEIRA is returned, in
        /// the order the database gives.
        /// </summary>
        public List<MaquinarioParceira> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @" 
                                FROM MAQUINARIOPARCEIRA
                               WHERE 1 = 1 ";

                return oSQL.Open<MaquinarioParceira>();
            }
        }


        public async Task<List<MaquinarioParceira>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @" 
                                FROM MAQUINARIOPARCEIRA
                               WHERE 1 = 1 ";

                return await oSQL.OpenAsync<MaquinarioParceira>();
            }
        }

        /// <summary>
        /// The ERP key is passed as a parameter, not concatenated. If several rows share the key,
        /// only the first one returned by the database is kept.
        /// </summary>
        public async Task<MaquinarioParceira> GetPorChaveERPAsync(string ChaveERP)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @" 
                                FROM MAQUINARIOPARCEIRA
                               WHERE CHAVEERP = @CHAVEERP ";
                oSQL.ParamByName["CHAVEERP"] = ChaveERP;
                return await oSQL.OpenFirstOrDefaultAsync<MaquinarioParceira>();
            }
        }

    }
}
