/*
 * Manages EventoPosEvento rows in EVENTOPOSEVENTO, each tied to an IDEVENTO. Besides keyed get,
 * save and remove through the base helpers, it finds the row for an event with PreparaSQLGet and
 * keeps only the first result, so it treats each event as having at most one such record.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class EventoPosEventoDAO : AbstractDAO<EventoPosEvento>
    {
        public EventoPosEventoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public EventoPosEvento Get(long IDEventoPosEvento)
        {
            return GetGeneric(IDEventoPosEvento);
        }

        public async Task<EventoPosEvento> GetAsync(long IDEventoPosEvento)
        {
            return await GetGenericAsync(IDEventoPosEvento);
        }

        private void PreparaSQLGet(ISQLQuery oSQL, long? IDEvento = null)
        {
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                           FROM EVENTOPOSEVENTO
                          WHERE 1 = 1 ";

            // With IDEvento null the query has no filter, and GetPorEvento would then return the
            // first row of the whole table. The public methods always pass a value.
            if (IDEvento.HasValue)
            {
                oSQL.SQL += " AND IDEVENTO = @IDEVENTO ";

                oSQL.ParamByName["IDEVENTO"] = IDEvento;
            }
        }

        public EventoPosEvento GetPorEvento(long IDEvento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDEvento);

                // The SQL has no ORDER BY, so if more than one row has the same IDEVENTO, the
                // database decides which one comes first.
                return oSQL.OpenFirstOrDefault<EventoPosEvento>();
            }
        }

        public async Task<EventoPosEvento> GetPorEventoAsync(long IDEvento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDEvento);

                return await oSQL.OpenFirstOrDefaultAsync<EventoPosEvento>();
            }
        }

        public void Salvar(EventoPosEvento EventoPosEvento)
        {
            if (!GetGenericExists(EventoPosEvento))
            {
                // The generated key is written onto the caller's object, so after Salvar returns
                // the caller can read the new IDEventoPosEvento.
                EventoPosEvento.IDEventoPosEvento = Controller.GetNextID("EVENTOPOSEVENTO", "", null, TransactionDB);
            }

            SaveChanges(EventoPosEvento);
        }

        public async Task SalvarAsync(EventoPosEvento EventoPosEvento)
        {
            if (!await GetGenericExistsAsync(EventoPosEvento))
            {
                EventoPosEvento.IDEventoPosEvento = Controller.GetNextID("EVENTOPOSEVENTO", "", null, TransactionDB);
            }

            await SaveChangesAsync(EventoPosEvento);
        }

        public void Remover(long IDEventoPosEvento)
        {
            Remove(IDEventoPosEvento);
        }
    }
}
