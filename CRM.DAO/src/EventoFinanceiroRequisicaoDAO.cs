/*
 * Handles EventoFinanceiroRequisicao rows in EVENTOFINANCEIROREQUISICAO: get by key, list by
 * parent IDEVENTOFINANCEIRO, save and remove. Each list method creates its own query on
 * TransactionDB and has PreparaSQLGet set the SQL and parameter; the query is disposed when the
 * using block ends. Saves check for the record first and draw a key from Controller for new rows,
 * passing the same TransactionDB.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class EventoFinanceiroRequisicaoDAO : AbstractDAO<EventoFinanceiroRequisicao>
    {
        public EventoFinanceiroRequisicaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public EventoFinanceiroRequisicao Get(long IDEventoFinanceiroRequisicao)
        {
            return GetGeneric(IDEventoFinanceiroRequisicao);
        }

        public async Task<EventoFinanceiroRequisicao> GetAsync(long IDEventoFinanceiroRequisicao)
        {
            return await GetGenericAsync(IDEventoFinanceiroRequisicao);
        }

        private void PreparaSQLGet(ISQLQuery oSQL, long? IDEventoFinanceiro = null)
        {
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                           FROM EVENTOFINANCEIROREQUISICAO
                          WHERE 1 = 1 ";

            if (IDEventoFinanceiro.HasValue)
            {
                oSQL.SQL += " AND IDEVENTOFINANCEIRO = @IDEVENTOFINANCEIRO ";

                oSQL.ParamByName["IDEVENTOFINANCEIRO"] = IDEventoFinanceiro;
            }
        }

        public List<EventoFinanceiroRequisicao> GetListPorEventoFinanceiro(long IDEventoFinanceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDEventoFinanceiro);

                return oSQL.Open<EventoFinanceiroRequisicao>();
            }
        }

        public async Task<List<EventoFinanceiroRequisicao>> GetListPorEventoFinanceiroAsync(long IDEventoFinanceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDEventoFinanceiro);

                return await oSQL.OpenAsync<EventoFinanceiroRequisicao>();
            }
        }

        public void Salvar(EventoFinanceiroRequisicao EventoFinanceiroRequisicao)
        {
            if (!GetGenericExists(EventoFinanceiroRequisicao))
            {
                EventoFinanceiroRequisicao.IDEventoFinanceiroRequisicao = Controller.GetNextID("EVENTOFINANCEIROREQUISICAO", "", null, TransactionDB);
            }

            SaveChanges(EventoFinanceiroRequisicao);
        }

        public async Task SalvarAsync(EventoFinanceiroRequisicao EventoFinanceiroRequisicao)
        {
            // The existence check is awaited before the key is assigned, so a new row gets its
            // IDEventoFinanceiroRequisicao before SaveChangesAsync. GetNextID itself is called
            // synchronously here.
            if (!await GetGenericExistsAsync(EventoFinanceiroRequisicao))
            {
                EventoFinanceiroRequisicao.IDEventoFinanceiroRequisicao = Controller.GetNextID("EVENTOFINANCEIROREQUISICAO", "", null, TransactionDB);
            }

            await SaveChangesAsync(EventoFinanceiroRequisicao);
        }

        /// <summary>
        /// Deletes by key through the inherited Remove. This method does nothing to rows in other
        /// tables that carry this key.
        /// </summary>
        public void Remover(long IDEventoFinanceiroRequisicao)
        {
            Remove(IDEventoFinanceiroRequisicao);
        }
    }
}
