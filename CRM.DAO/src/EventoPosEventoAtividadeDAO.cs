/*
 * Persists EventoPosEventoAtividade rows in EVENTOPOSEVENTOATIVIDADE and lists the activities
 * linked to one IDEVENTOPOSEVENTO. Keyed reads, existence checks, saves and deletes use the base
 * generic helpers. PreparaSQLGet supplies the filtered SELECT for both list methods, which differ
 * only in running sync or async.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class EventoPosEventoAtividadeDAO : AbstractDAO<EventoPosEventoAtividade>
    {
        public EventoPosEventoAtividadeDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public EventoPosEventoAtividade Get(long IDEventoPosEventoAtividade)
        {
            return GetGeneric(IDEventoPosEventoAtividade);
        }

        public async Task<EventoPosEventoAtividade> GetAsync(long IDEventoPosEventoAtividade)
        {
            return await GetGenericAsync(IDEventoPosEventoAtividade);
        }

        /// <summary>
        /// The parameter is nullable, so this builder can also produce an unfiltered SELECT, but
        /// both callers here always pass a value.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDEventoPosEvento = null)
        {
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                           FROM EVENTOPOSEVENTOATIVIDADE
                          WHERE 1 = 1 ";

            if (IDEventoPosEvento.HasValue)
            {
                oSQL.SQL += " AND IDEVENTOPOSEVENTO = @IDEVENTOPOSEVENTO ";

                oSQL.ParamByName["IDEVENTOPOSEVENTO"] = IDEventoPosEvento;
            }
        }

        /// <summary>
        /// Each call opens and disposes its own query on TransactionDB, so the list is read within
        /// whatever transaction this DAO was built with.
        /// </summary>
        public List<EventoPosEventoAtividade> GetListPorEventoPosEvento(long IDEventoPosEvento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDEventoPosEvento);

                return oSQL.Open<EventoPosEventoAtividade>();
            }
        }

        public async Task<List<EventoPosEventoAtividade>> GetListPorEventoPosEventoAsync(long IDEventoPosEvento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDEventoPosEvento);

                return await oSQL.OpenAsync<EventoPosEventoAtividade>();
            }
        }

        /// <summary>
        /// Salvar works as an insert-or-update. For a record not yet stored, it first sets
        /// IDEventoPosEventoAtividade from Controller; in either case it then hands the entity to
        /// SaveChanges.
        /// </summary>
        public void Salvar(EventoPosEventoAtividade EventoPosEventoAtividade)
        {
            if (!GetGenericExists(EventoPosEventoAtividade))
            {
                EventoPosEventoAtividade.IDEventoPosEventoAtividade = Controller.GetNextID("EVENTOPOSEVENTOATIVIDADE", "", null, TransactionDB);
            }

            SaveChanges(EventoPosEventoAtividade);
        }

        public async Task SalvarAsync(EventoPosEventoAtividade EventoPosEventoAtividade)
        {
            if (!await GetGenericExistsAsync(EventoPosEventoAtividade))
            {
                EventoPosEventoAtividade.IDEventoPosEventoAtividade = Controller.GetNextID("EVENTOPOSEVENTOATIVIDADE", "", null, TransactionDB);
            }

            await SaveChangesAsync(EventoPosEventoAtividade);
        }

        /// <summary>
        /// Removes by key only; nothing in this method checks for rows in other tables that
        /// reference it.
        /// </summary>
        public void Remover(long IDEventoPosEventoAtividade)
        {
            Remove(IDEventoPosEventoAtividade);
        }
    }
}
