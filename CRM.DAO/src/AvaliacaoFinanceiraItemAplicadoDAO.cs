/*
 * Reads, saves and deletes AvaliacaoFinanceiraItemAplicado rows on top of AbstractDAO, in the same
 * layout as the commercial item DAO. Get, GetAsync, Salvar and Excluir pass the ID or entity
 * straight to the base class. The sync and async reads by parent IDAVALIACAOFINANCEIRAAPLICADA
 * share PreparaSQLGetListAvaliacaoFinanceiraItemAplicado, so both run the same statement. A
 * separate read loads a chosen set of item IDs through an IN list built into the SQL text.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class AvaliacaoFinanceiraItemAplicadoDAO : AbstractDAO<AvaliacaoFinanceiraItemAplicado> {
        public AvaliacaoFinanceiraItemAplicadoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
         : base(TransactionDB, Controller) { }

        public AvaliacaoFinanceiraItemAplicado Get(long IDAvaliacaoFinanceiraItemAplicado)
        {
            return GetGeneric(IDAvaliacaoFinanceiraItemAplicado);
        }

        public async Task<AvaliacaoFinanceiraItemAplicado> GetAsync(long IDAvaliacaoFinanceiraItemAplicado)
        {
            return await GetGenericAsync(IDAvaliacaoFinanceiraItemAplicado);
        }
        public void Salvar(AvaliacaoFinanceiraItemAplicado AvaliacaoFinanceiraItemAplicado)
        {
            SaveChanges(AvaliacaoFinanceiraItemAplicado);
        }

        public void Excluir(long IDAvaliacaoFinanceiraItemAplicado)
        {
            Remove(IDAvaliacaoFinanceiraItemAplicado);
        }        

        /// <summary>
        /// Returns all items of one IDAVALIACAOFINANCEIRAAPLICADA, sorted by the first selected
        /// column through the shared helper.
        /// </summary>
        public List<AvaliacaoFinanceiraItemAplicado> GetListAvaliacaoFinanceiraItem(long IDAvaliacaoFinanceiraAplicada)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGetListAvaliacaoFinanceiraItemAplicado(IDAvaliacaoFinanceiraAplicada, oSQL);
                return oSQL.Open<AvaliacaoFinanceiraItemAplicado>();
            }
        }

        public async Task<List<AvaliacaoFinanceiraItemAplicado>> GetListAvaliacaoFinanceiraItemAsync(long IDAvaliacaoFinanceiraAplicada)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGetListAvaliacaoFinanceiraItemAplicado(IDAvaliacaoFinanceiraAplicada, oSQL);
                // Awaiting inside the using keeps the query undisposed until OpenAsync completes;
                // the using block disposes it only after the rows are read.
                return await oSQL.OpenAsync<AvaliacaoFinanceiraItemAplicado>(false);
            }
        }

        /// <summary>
        /// Sets the SQL and binds the parent ID on the caller's query without running it; the
        /// caller decides between Open and OpenAsync and disposes the query.
        /// </summary>
        private void PreparaSQLGetListAvaliacaoFinanceiraItemAplicado(long idavaliacaocomercialaplicada, ISQLQuery oSQL)
        {
            // The "CAI" argument is the same alias the FROM and WHERE clauses give the table, and
            // ORDER BY 1 sorts by whichever column GetStringPersistableAttributes lists first.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("CAI") + @"
                               FROM AVALIACAOFINANCEIRAITEMAPLICADO CAI
                               WHERE CAI.IDAVALIACAOFINANCEIRAAPLICADA = @IDAVALIACAOFINANCEIRAAPLICADA ORDER BY 1";

            // The key must match the @IDAVALIACAOFINANCEIRAAPLICADA name in the SQL text above, or
            // the WHERE clause gets no value.
            oSQL.ParamByName["IDAVALIACAOFINANCEIRAAPLICADA"] = idavaliacaocomercialaplicada;
        }

        /// <summary>
        /// Returns the items whose own IDs appear in the array, sorted by the first selected
        /// column.
        /// </summary>
        public List<AvaliacaoFinanceiraItemAplicado> GetListByConfiguradorAvaliacaoFinanceiraItem(long[] idsAvaliacaoFinanceiraItemAplicado)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The IDs are joined straight into the SQL text instead of bound as parameters: an
                // array {12, 40, 41} becomes "12, 40, 41", giving IN (12, 40, 41).
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("CAI") +
                        @"           FROM AVALIACAOFINANCEIRAITEMAPLICADO CAI
                               WHERE CAI.IDAVALIACAOFINANCEIRAITEMAPLICADO IN (" + string.Join(", ", idsAvaliacaoFinanceiraItemAplicado) + ") ORDER BY 1";
                return oSQL.Open<AvaliacaoFinanceiraItemAplicado>();
            }
        }
    }
}
