/*
 * Stores EventoFinanceiroRequisicaoProduto rows in EVENTOFINANCEIROREQUISICAOPRODUTO and lists
 * them by their parent IDEVENTOFINANCEIROREQUISICAO. Get, existence checks, SaveChanges and Remove
 * come from the AbstractDAO base, while PreparaSQLGet builds the list queries in this class. The
 * sync and async variants run the same SQL; the async ones await inside the using block, so the
 * query is disposed only after the read completes.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class EventoFinanceiroRequisicaoProdutoDAO : AbstractDAO<EventoFinanceiroRequisicaoProduto>
    {
        /// <summary>
        /// Both arguments default to null and are handed to the base class unchanged. The lookup
        /// and save methods later use TransactionDB and Controller as the base class holds them.
        /// </summary>
        public EventoFinanceiroRequisicaoProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public EventoFinanceiroRequisicaoProduto Get(long IDEventoFinanceiroRequisicaoProduto)
        {
            return GetGeneric(IDEventoFinanceiroRequisicaoProduto);
        }

        public async Task<EventoFinanceiroRequisicaoProduto> GetAsync(long IDEventoFinanceiroRequisicaoProduto)
        {
            return await GetGenericAsync(IDEventoFinanceiroRequisicaoProduto);
        }

        private void PreparaSQLGet(ISQLQuery oSQL, long? IDEventoFinanceiroRequisicao = null)
        {
            // The column list comes from GetStringPersistableAttributes, so the selected columns
            // follow the entity's persistable properties rather than a fixed list written here.
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                           FROM EVENTOFINANCEIROREQUISICAOPRODUTO
                          WHERE 1 = 1 ";

            if (IDEventoFinanceiroRequisicao.HasValue)
            {
                oSQL.SQL += " AND IDEVENTOFINANCEIROREQUISICAO = @IDEVENTOFINANCEIROREQUISICAO ";

                oSQL.ParamByName["IDEVENTOFINANCEIROREQUISICAO"] = IDEventoFinanceiroRequisicao;
            }
        }

        public List<EventoFinanceiroRequisicaoProduto> GetListPorEventoFinanceiroRequisicao(long IDEventoFinanceiroRequisicao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDEventoFinanceiroRequisicao);

                return oSQL.Open<EventoFinanceiroRequisicaoProduto>();
            }
        }

        public async Task<List<EventoFinanceiroRequisicaoProduto>> GetListPorEventoFinanceiroRequisicaoAsync(long IDEventoFinanceiroRequisicao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDEventoFinanceiroRequisicao);

                return await oSQL.OpenAsync<EventoFinanceiroRequisicaoProduto>();
            }
        }

        public void Salvar(EventoFinanceiroRequisicaoProduto EventoFinanceiroRequisicaoProduto)
        {
            if (!GetGenericExists(EventoFinanceiroRequisicaoProduto))
            {
                // GetNextID receives this entity's table name and the same TransactionDB that the
                // following SaveChanges works on.
                EventoFinanceiroRequisicaoProduto.IDEventoFinanceiroRequisicaoProduto = Controller.GetNextID("EVENTOFINANCEIROREQUISICAOPRODUTO", "", null, TransactionDB);
            }

            SaveChanges(EventoFinanceiroRequisicaoProduto);
        }

        public async Task SalvarAsync(EventoFinanceiroRequisicaoProduto EventoFinanceiroRequisicaoProduto)
        {
            if (!await GetGenericExistsAsync(EventoFinanceiroRequisicaoProduto))
            {
                EventoFinanceiroRequisicaoProduto.IDEventoFinanceiroRequisicaoProduto = Controller.GetNextID("EVENTOFINANCEIROREQUISICAOPRODUTO", "", null, TransactionDB);
            }

            await SaveChangesAsync(EventoFinanceiroRequisicaoProduto);
        }

        public void Remover(long IDEventoFinanceiroRequisicaoProduto)
        {
            Remove(IDEventoFinanceiroRequisicaoProduto);
        }
    }
}
