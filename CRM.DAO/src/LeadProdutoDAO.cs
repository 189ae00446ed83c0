/*
 * Reads and writes LeadProduto rows. Single-row lookup, save and removal go to the generic
 * AbstractDAO members, while the by-lead listing builds its own query. The sync and async listings
 * share PrepareSqlGetProduto, so the SQL text and the IDLEAD parameter are the same for both and
 * only the Open call differs.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class LeadProdutoDAO : AbstractDAO<LeadProduto>
    {
        public LeadProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public LeadProduto Get(long IDLeadProduto)
        {
            return GetGeneric(IDLeadProduto);
        }

        public List<LeadProduto> GetListByIDLead(long IDLead)
        {
            // The query is created for the TransactionDB given to the constructor and is disposed
            // once the list has been returned.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSqlGetProduto(IDLead, oSQL);

                return oSQL.Open<LeadProduto>();
            }
        }

        public async Task<List<LeadProduto>> GetListByIDLeadAsync(long IDLead)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSqlGetProduto(IDLead, oSQL);

                return await oSQL.OpenAsync<LeadProduto>();
            }
        }

        private void PrepareSqlGetProduto(long IDLead, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                               FROM LEADPRODUTO 
                              WHERE IDLEAD = @IDLEAD ";
            oSQL.ParamByName["IDLEAD"] = IDLead;
        }

        public void Salvar(LeadProduto LeadProduto)
        {
            SaveChanges(LeadProduto);
        }

        public void Remover(long IDLeadProduto)
        {
            Remove(IDLeadProduto);
        }
    }
}
