/*
 * Reads, saves and removes justifications linked to activity-flow follow-ups. Salvar is the only
 * method that fills identity and audit fields, and it does so only for records not yet stored.
 * Lookups can go by the record's own key or by the linked justification. Every query opens a fresh
 * query object on the DAO's transaction.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class FluxoDeAtividadeAcompanhamentoJustificativaDAO : AbstractDAO<FluxoDeAtividadeAcompanhamentoJustificativa>
    {
        public FluxoDeAtividadeAcompanhamentoJustificativaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Although it filters by the primary key, the result is a list: one element when the key
        /// exists, empty otherwise.
        /// </summary>
        public List<FluxoDeAtividadeAcompanhamentoJustificativa> Get(long IDFluxoDeAtividadeAcompanhamentoJustificativa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL =
                    string.Format(@"SELECT  {0} 
                                FROM FLUXODEATIVIDADEACOMPANHAMENTOJUSTIFICATIVA 
                                WHERE IDFLUXODEATIVIDADEACOMPANHAMENTOJUSTIFICATIVA = {1}", GetStringPersistableAttributes(), IDFluxoDeAtividadeAcompanhamentoJustificativa);

                return oSQL.Open<FluxoDeAtividadeAcompanhamentoJustificativa>();
            }
        }

        /// <summary>
        /// Async twin of Get with the same filter and list result.
        /// </summary>
        public async Task<List<FluxoDeAtividadeAcompanhamentoJustificativa>> GetAsync(long IDFluxoDeAtividadeAcompanhamentoJustificativa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL =
                    string.Format(@"SELECT  {0} 
                                FROM FLUXODEATIVIDADEACOMPANHAMENTOJUSTIFICATIVA 
                                WHERE IDFLUXODEATIVIDADEACOMPANHAMENTOJUSTIFICATIVA = {1}", GetStringPersistableAttributes(), IDFluxoDeAtividadeAcompanhamentoJustificativa);

                return await oSQL.OpenAsync<FluxoDeAtividadeAcompanhamentoJustificativa>(false);
            }
        }

        /// <summary>
        /// New and existing records take different paths. When GetGenericExists reports the record
        /// as absent, the code assigns an ID from the table sequence and stamps the current user
        /// and server moment from Contexto. An existing record keeps its original ID, creator and
        /// creation time. Either way, SaveChanges then persists the record.
        /// </summary>
        public void Salvar(FluxoDeAtividadeAcompanhamentoJustificativa fluxoDeAtividadeAcompanhamentoJustificativa)
        {
            if (!GetGenericExists(fluxoDeAtividadeAcompanhamentoJustificativa))
            {
                // The ID must be assigned before SaveChanges, because the insert uses it; it is
                // fetched inside the same TransactionDB.
                fluxoDeAtividadeAcompanhamentoJustificativa.IDFluxoDeAtividadeAcompanhamentoJustificativa = Controller.GetNextID("FLUXODEATIVIDADEACOMPANHAMENTOJUSTIFICATIVA", "", null, TransactionDB);
                fluxoDeAtividadeAcompanhamentoJustificativa.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                fluxoDeAtividadeAcompanhamentoJustificativa.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }


            SaveChanges(fluxoDeAtividadeAcompanhamentoJustificativa);
        }

        public void Remover(Int64 IDFluxoDeAtividadeAcompanhamentoJustificativa)
        {
            Remove(IDFluxoDeAtividadeAcompanhamentoJustificativa);
        }

        /// <summary>
        /// Returns only the first row whose IDJUSTIFICATIVA matches, or the default when none does.
        /// Any further rows for the same justification are ignored.
        /// </summary>
        public FluxoDeAtividadeAcompanhamentoJustificativa GetPorJustificativa(Int64 IDJustificativa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL =
                    string.Format(@"SELECT  {0} 
                                FROM FLUXODEATIVIDADEACOMPANHAMENTOJUSTIFICATIVA 
                                WHERE IDJUSTIFICATIVA = {1}", GetStringPersistableAttributes(), IDJustificativa);

                return oSQL.OpenFirstOrDefault<FluxoDeAtividadeAcompanhamentoJustificativa>();
            }
        }
    }
}
