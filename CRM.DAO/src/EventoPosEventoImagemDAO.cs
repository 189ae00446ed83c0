/*
 * Handles EventoPosEventoImagem rows in EVENTOPOSEVENTOIMAGEM: keyed get, save and remove through
 * the inherited helpers, plus lists of the images for one IDEVENTOPOSEVENTO. The list methods
 * build the filtered SELECT in PreparaSQLGet, on a query opened per call against TransactionDB.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class EventoPosEventoImagemDAO : AbstractDAO<EventoPosEventoImagem>
    {
        public EventoPosEventoImagemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public EventoPosEventoImagem Get(long IDEventoPosEventoImagem)
        {
            return GetGeneric(IDEventoPosEventoImagem);
        }

        public async Task<EventoPosEventoImagem> GetAsync(long IDEventoPosEventoImagem)
        {
            return await GetGenericAsync(IDEventoPosEventoImagem);
        }

        private void PreparaSQLGet(ISQLQuery oSQL, long? IDEventoPosEvento = null)
        {
            // Selects all persistable columns. The appended condition binds @IDEVENTOPOSEVENTO as
            // a parameter, so the ID is never placed into the SQL text.
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                           FROM EVENTOPOSEVENTOIMAGEM
                          WHERE 1 = 1 ";

            if (IDEventoPosEvento.HasValue)
            {
                oSQL.SQL += " AND IDEVENTOPOSEVENTO = @IDEVENTOPOSEVENTO ";

                oSQL.ParamByName["IDEVENTOPOSEVENTO"] = IDEventoPosEvento;
            }
        }

        /// <summary>
        /// Returns every image row for the given IDEventoPosEvento. There is no ORDER BY, so the
        /// list comes back in whatever order the database yields.
        /// </summary>
        public List<EventoPosEventoImagem> GetListPorEventoPosEvento(long IDEventoPosEvento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDEventoPosEvento);

                return oSQL.Open<EventoPosEventoImagem>();
            }
        }

        public async Task<List<EventoPosEventoImagem>> GetListPorEventoPosEventoAsync(long IDEventoPosEvento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDEventoPosEvento);

                return await oSQL.OpenAsync<EventoPosEventoImagem>();
            }
        }

        public void Salvar(EventoPosEventoImagem EventoPosEventoImagem)
        {
            if (!GetGenericExists(EventoPosEventoImagem))
            {
                EventoPosEventoImagem.IDEventoPosEventoImagem = Controller.GetNextID("EVENTOPOSEVENTOIMAGEM", "", null, TransactionDB);
            }

            SaveChanges(EventoPosEventoImagem);
        }

        public async Task SalvarAsync(EventoPosEventoImagem EventoPosEventoImagem)
        {
            // New and existing images take the same path to SaveChangesAsync. Only new ones get a
            // key first, and the key is set on the passed object before it is saved.
            if (!await GetGenericExistsAsync(EventoPosEventoImagem))
            {
                EventoPosEventoImagem.IDEventoPosEventoImagem = Controller.GetNextID("EVENTOPOSEVENTOIMAGEM", "", null, TransactionDB);
            }

            await SaveChangesAsync(EventoPosEventoImagem);
        }

        /// <summary>
        /// Deletes one image by IDEventoPosEventoImagem through the inherited Remove.
        /// </summary>
        public void Remover(long IDEventoPosEventoImagem)
        {
            Remove(IDEventoPosEventoImagem);
        }
    }
}
