/*
 * Reads, saves and deletes rows of the TIPODEATENDIMENTOJUSTIFICATIVASPOSTODETRABALHO table
 * through the base DAO. Both read methods open a query on the same TransactionDB, let
 * PreparaSQLGet build the SELECT with optional filters, then map the rows to entities. Saving and
 * deleting are handed straight to the base class's SaveChanges and Remove.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class TipoDeAtendimentoJustificativasPostoDeTrabalhoDAO : AbstractDAO<TipoDeAtendimentoJustificativasPostoDeTrabalho>
    {
        public TipoDeAtendimentoJustificativasPostoDeTrabalhoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Selects the columns returned by GetStringPersistableAttributes. Each filter is added
        /// only when its argument has a value, so a call with neither returns every row.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL,
                                   long? IDTipoDeAtendimentoJustificativasPostoDeTrabalho = null,
                                   long? IDTiposDeAtendimentoPostoDeTrabalho = null)
        {
            // "1 = 1" lets each optional filter start with AND, whichever filters are present.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM TIPODEATENDIMENTOJUSTIFICATIVASPOSTODETRABALHO
                           WHERE 1 = 1 ";

            if (IDTipoDeAtendimentoJustificativasPostoDeTrabalho.HasValue)
            {
                oSQL.SQL += string.Format(@" AND IDTIPODEATENDIMENTOJUSTIFICATIVASPOSTODETRABALHO = {0} ", IDTipoDeAtendimentoJustificativasPostoDeTrabalho);
            }

            if (IDTiposDeAtendimentoPostoDeTrabalho.HasValue)
            {
                // For example, a value of 5 appends "AND IDTIPOSDEATENDIMENTOPOSTODETRABALHO = 5"
                // to the query.
                oSQL.SQL += string.Format(@" AND IDTIPOSDEATENDIMENTOPOSTODETRABALHO = {0} ", IDTiposDeAtendimentoPostoDeTrabalho);
            }
        }

        public async Task<List<TipoDeAtendimentoJustificativasPostoDeTrabalho>> GetListAsync()
        {
            // The query is disposed when the using block ends, which is after the awaited
            // OpenAsync completes.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // No filters are passed, so every row of the table is returned.
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<TipoDeAtendimentoJustificativasPostoDeTrabalho>();
            }
        }

        public void Salvar(TipoDeAtendimentoJustificativasPostoDeTrabalho TipoDeAtendimentoJustificativasPostoDeTrabalho)
        {
            this.SaveChanges(TipoDeAtendimentoJustificativasPostoDeTrabalho);
        }

        public void Excluir(long IDTipoDeAtendimentoJustificativasPostoDeTrabalho)
        {
            this.Remove(IDTipoDeAtendimentoJustificativasPostoDeTrabalho);
        }

        public List<TipoDeAtendimentoJustificativasPostoDeTrabalho> GetListTiposDeAtendimentoPostoDeTrabalho(long IDTiposDeAtendimentoPostoDeTrabalho)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The named argument skips the first filter, so the query returns only the rows
                // for one attendance type. Unlike GetListAsync, this method runs synchronously.
                PreparaSQLGet(oSQL, IDTiposDeAtendimentoPostoDeTrabalho: IDTiposDeAtendimentoPostoDeTrabalho);
                return oSQL.Open<TipoDeAtendimentoJustificativasPostoDeTrabalho>();
            }
        }
    }
}
