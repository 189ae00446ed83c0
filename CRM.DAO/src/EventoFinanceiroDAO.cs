/*
 * Reads, saves and removes EventoFinanceiro rows in the EVENTOFINANCEIRO table through the
 * inherited generic helpers, and adds lookups by the parent IDEVENTO. Each lookup opens a query
 * from Contexto.Util on the DAO's TransactionDB, lets PreparaSQLGet fill in the SQL and parameter,
 * and maps the first row. Salvar asks Controller for a new key when the record does not exist yet,
 * then saves, passing the same TransactionDB to both calls.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class EventoFinanceiroDAO : AbstractDAO<EventoFinanceiro>
    {
        public EventoFinanceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public EventoFinanceiro Get(long IDEventoFinanceiro)
        {
            return GetGeneric(IDEventoFinanceiro);
        }

        public async Task<EventoFinanceiro> GetAsync(long IDEventoFinanceiro)
        {
            return await GetGenericAsync(IDEventoFinanceiro);
        }

        /// <summary>
        /// Builds the select over every persistable column. The WHERE 1 = 1 base lets the optional
        /// filter start with AND. When IDEvento is null no filter is added, and the query covers
        /// the whole table.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDEvento = null)
        {
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                           FROM EVENTOFINANCEIRO
                          WHERE 1 = 1 ";

            if (IDEvento.HasValue)
            {
                oSQL.SQL += " AND IDEVENTO = @IDEVENTO ";

                oSQL.ParamByName["IDEVENTO"] = IDEvento;
            }
        }

        public EventoFinanceiro GetPorEvento(long IDEvento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDEvento);

                // Only the first matching row is mapped, so if several rows share an IDEVENTO the
                // others are ignored.
                return oSQL.OpenFirstOrDefault<EventoFinanceiro>();
            }
        }

        public async Task<EventoFinanceiro> GetPorEventoAsync(long IDEvento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDEvento);

                return await oSQL.OpenFirstOrDefaultAsync<EventoFinanceiro>();
            }
        }

        public void Salvar(EventoFinanceiro EventoFinanceiro)
        {
            if (!GetGenericExists(EventoFinanceiro))
            {
                EventoFinanceiro.IDEventoFinanceiro = Controller.GetNextID("EVENTOFINANCEIRO", "", null, TransactionDB);
            }

            SaveChanges(EventoFinanceiro);
        }

        public async Task SalvarAsync(EventoFinanceiro EventoFinanceiro)
        {
            if (!await GetGenericExistsAsync(EventoFinanceiro))
            {
                EventoFinanceiro.IDEventoFinanceiro = Controller.GetNextID("EVENTOFINANCEIRO", "", null, TransactionDB);
            }

            await SaveChangesAsync(EventoFinanceiro);
        }

        public void Remover(long IDEventoFinanceiro)
        {
            Remove(IDEventoFinanceiro);
        }
    }
}
