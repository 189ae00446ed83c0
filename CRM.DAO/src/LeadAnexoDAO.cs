/*
 * Loads, saves and removes LEADANEXO rows, which are attachments tied to a lead by IDLEAD. The
 * sync and async list methods both call PrepareSqlGetAnexo, so they run the same query and differ
 * only in how it is opened.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class LeadAnexoDAO : AbstractDAO<LeadAnexo>
    {
        public LeadAnexoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public LeadAnexo Get(long IDLeadAnexo)
        {
            return GetGeneric(IDLeadAnexo);
        }

        /// <summary>
        /// Returns every attachment row whose IDLEAD matches, using a query object this method owns
        /// and disposes.
        /// </summary>
        public List<LeadAnexo> GetListByIDLead(long IDLead)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSqlGetAnexo(IDLead, oSQL);

                return oSQL.Open<LeadAnexo>();
            }
        }

        public async Task<List<LeadAnexo>> GetListByIDLeadAsync(long IDLead)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSqlGetAnexo(IDLead, oSQL);

                return await oSQL.OpenAsync<LeadAnexo>(false);
            }
        }

        /// <summary>
        /// Sets only the SQL text and the IDLEAD parameter on a query the caller owns; the caller
        /// opens and disposes it, so both list methods keep the same filter.
        /// </summary>
        private void PrepareSqlGetAnexo(long IDLead, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                               FROM LEADANEXO 
                              WHERE IDLEAD = @IDLEAD ";
            oSQL.ParamByName["IDLEAD"] = IDLead;
        }

        public void Salvar(LeadAnexo LeadAnexo)
        {
            SaveChanges(LeadAnexo);
        }

        public void Remover(long IDLeadAnexo)
        {
            Remove(IDLeadAnexo);
        }
    }
}
