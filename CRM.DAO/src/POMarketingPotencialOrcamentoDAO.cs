/*
 * Reads and writes POMarketingPotencialOrcamento rows through the generic AbstractDAO base: single
 * rows by id, lists filtered by one or many IDPOMARKETINGGERAL values, and saves and removals by
 * id. Each list query opens its own ISQLQuery on the DAO's TransactionDB, fills its SQL and
 * parameters through a private builder, runs it, and disposes it when the using block ends. The
 * sync and async forms of the single-id list share one builder, so both run the same SQL.
 */
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.Entidades;
using Contexto = CRM.DAO.Contexto;

namespace CRM.DAO.dao
{
    public class POMarketingPotencialOrcamentoDAO : AbstractDAO<POMarketingPotencialOrcamento>
    {
        public POMarketingPotencialOrcamentoDAO(DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        public POMarketingPotencialOrcamento Get(long IDPOMarketingPotencialOrcamento)
        {
            return this.GetGeneric(IDPOMarketingPotencialOrcamento);
        }
        public async Task<POMarketingPotencialOrcamento> GetAsync(long IDPOMarketingPotencialOrcamento)
        {
            return await this.GetGenericAsync(IDPOMarketingPotencialOrcamento, null, null);
        }
        public List<POMarketingPotencialOrcamento> GetListByIDPOMarketingPotencialOrcamentoByGeral(long IDPOMarketingGeral)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.SQLListByIDPOMarketingPotencialOrcamentoByGeral(oSQL, IDPOMarketingGeral);
                return oSQL.Open<POMarketingPotencialOrcamento>();
            }
        }
        
        public List<POMarketingPotencialOrcamento> GetListByListIDPOMarketingGeral(List<long> ListIDPOMarketingGeral)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.SQLGetListByListIDPOMarketingGeral(oSQL, ListIDPOMarketingGeral);
                return oSQL.Open<POMarketingPotencialOrcamento>();
            }

        }

        public async Task<List<POMarketingPotencialOrcamento>> GetListByIDPOMarketingPotencialOrcamentoByGeralAsync(long IDPOMarketingGeral)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The await sits inside the using block, so the query object is disposed only
                // after OpenAsync has finished reading the rows.
                this.SQLListByIDPOMarketingPotencialOrcamentoByGeral(oSQL, IDPOMarketingGeral);
                return await oSQL.OpenAsync<POMarketingPotencialOrcamento>();
            }
        }
        private void SQLListByIDPOMarketingPotencialOrcamentoByGeral(DAO.interfaces.ISQLQuery oSQL, long IDPOMarketingGeral)
        {
            // The column list is built with the POMPO alias, the same alias the FROM clause gives
            // the table, so every selected column resolves against it.
            oSQL.SQL = @"SELECT " + base.GetStringPersistableAttributes("POMPO") + @"
                                FROM POMARKETINGPOTENCIALORCAMENTO POMPO 
                               WHERE POMPO.IDPOMARKETINGGERAL = @IDPOMARKETINGGERAL";
            // The geral id is bound as a named parameter rather than written into the SQL text.
            oSQL.ParamByName["IDPOMARKETINGGERAL"] = IDPOMarketingGeral;
        }

        private void SQLGetListByListIDPOMarketingGeral(DAO.interfaces.ISQLQuery oSQL, List<long> IDPOMarketingGeral)
        {
            // The ids are written straight into the IN list, joined by commas, so [4, 9] gives
            // IN(4,9); no parameter is bound here, and an empty list yields IN() with nothing
            // inside.
            oSQL.SQL = @"SELECT " + base.GetStringPersistableAttributes("POMPO") + @"
                                FROM POMARKETINGPOTENCIALORCAMENTO POMPO 
                               WHERE POMPO.IDPOMARKETINGGERAL IN(" + string.Join(",", IDPOMarketingGeral) + ")";
        }

        public void Salvar(POMarketingPotencialOrcamento POMarketingPotencialOrcamento)
        {
            this.SaveChanges(POMarketingPotencialOrcamento);
        }

        public async Task SalvarAsync(POMarketingPotencialOrcamento POMarketingPotencialOrcamento)
        {
            await this.SaveChangesAsync(POMarketingPotencialOrcamento);
        }

        public void Remover(long IDPOMarketingPotencialOrcamento)
        {
            this.Remove(IDPOMarketingPotencialOrcamento);
        }

    }
}
