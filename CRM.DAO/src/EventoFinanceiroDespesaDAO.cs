/*
 * Persists EventoFinanceiroDespesa rows in EVENTOFINANCEIRODESPESA and lists the ones that belong
 * to one IDEVENTOFINANCEIRO. Single-row reads, existence checks, saves and deletes go through the
 * inherited generic helpers, keyed by IDEventoFinanceiroDespesa. List reads build their SQL in
 * PreparaSQLGet and run it on a query opened against the DAO's TransactionDB.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class EventoFinanceiroDespesaDAO : AbstractDAO<EventoFinanceiroDespesa>
    {
        public EventoFinanceiroDespesaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public EventoFinanceiroDespesa Get(long IDEventoFinanceiroDespesa)
        {
            return GetGeneric(IDEventoFinanceiroDespesa);
        }

        public async Task<EventoFinanceiroDespesa> GetAsync(long IDEventoFinanceiroDespesa)
        {
            return await GetGenericAsync(IDEventoFinanceiroDespesa);
        }

        private void PreparaSQLGet(ISQLQuery oSQL, long? IDEventoFinanceiro = null)
        {
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                           FROM EVENTOFINANCEIRODESPESA
                          WHERE 1 = 1 ";

            if (IDEventoFinanceiro.HasValue)
            {
                // The value is bound as the @IDEVENTOFINANCEIRO parameter rather than concatenated
                // into the SQL text, so the name set on the next line must match this placeholder.
                oSQL.SQL += " AND IDEVENTOFINANCEIRO = @IDEVENTOFINANCEIRO ";

                oSQL.ParamByName["IDEVENTOFINANCEIRO"] = IDEventoFinanceiro;
            }
        }

        public List<EventoFinanceiroDespesa> GetListPorEventoFinanceiro(long IDEventoFinanceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDEventoFinanceiro);

                return oSQL.Open<EventoFinanceiroDespesa>();
            }
        }

        public async Task<List<EventoFinanceiroDespesa>> GetListPorEventoFinanceiroAsync(long IDEventoFinanceiro)
        {
            // The await stays inside the using block, so the query object is disposed only after
            // OpenAsync has finished. Returning the task without awaiting it would dispose the
            // query while the read is still running.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDEventoFinanceiro);

                return await oSQL.OpenAsync<EventoFinanceiroDespesa>();
            }
        }

        public void Salvar(EventoFinanceiroDespesa EventoFinanceiroDespesa)
        {
            // A new key is taken from Controller only when the record is not found, so updating an
            // existing row keeps its IDEventoFinanceiroDespesa. The key must be set before
            // SaveChanges runs.
            if (!GetGenericExists(EventoFinanceiroDespesa))
            {
                EventoFinanceiroDespesa.IDEventoFinanceiroDespesa = Controller.GetNextID("EVENTOFINANCEIRODESPESA", "", null, TransactionDB);
            }

            SaveChanges(EventoFinanceiroDespesa);
        }

        public async Task SalvarAsync(EventoFinanceiroDespesa EventoFinanceiroDespesa)
        {
            if (!await GetGenericExistsAsync(EventoFinanceiroDespesa))
            {
                EventoFinanceiroDespesa.IDEventoFinanceiroDespesa = Controller.GetNextID("EVENTOFINANCEIRODESPESA", "", null, TransactionDB);
            }

            await SaveChangesAsync(EventoFinanceiroDespesa);
        }

        public void Remover(long IDEventoFinanceiroDespesa)
        {
            Remove(IDEventoFinanceiroDespesa);
        }
    }
}
