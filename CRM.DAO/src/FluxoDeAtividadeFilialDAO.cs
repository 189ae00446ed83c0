/*
 * Reads and writes FLUXODEATIVIDADEFILIAL rows that link a workflow to a branch. PreparaSQLGet
 * builds one SELECT with optional equality filters on the row ID, the flow ID and the branch ID.
 * Each reader opens a fresh ISQLQuery on the DAO's TransactionDB, runs that SQL and disposes the
 * query. Salvar and Excluir hand off to the AbstractDAO base.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class FluxoDeAtividadeFilialDAO : AbstractDAO<FluxoDeAtividadeFilial>
    {
        public FluxoDeAtividadeFilialDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        private void PreparaSQLGet(ISQLQuery oSQL, long? IDFluxoDeAtividadeFilial = null, long? IDFluxoDeAtividade = null, long? IDFilial = null)
        {
            // WHERE 1 = 1 lets each filter that is set be appended with AND. With all three
            // filters null the whole table is returned, and no ORDER BY is ever added.
            oSQL.SQL = "SELECT " + this.GetStringPersistableAttributes() + @"
                            FROM FLUXODEATIVIDADEFILIAL
                           WHERE 1 = 1 ";

            if (IDFluxoDeAtividadeFilial.HasValue)
            {
                oSQL.SQL += string.Format(" AND IDFLUXODEATIVIDADEFILIAL = {0} ", IDFluxoDeAtividadeFilial);

            }

            if (IDFluxoDeAtividade.HasValue)
            {
                oSQL.SQL += string.Format(" AND IDFLUXODEATIVIDADE = {0} ", IDFluxoDeAtividade);

            }

            if (IDFilial.HasValue)
            {
                oSQL.SQL += string.Format(" AND IDFILIAL = {0} ", IDFilial);

            }
        }

        public async Task<List<FluxoDeAtividadeFilial>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Unlike the other DAOs' GetListAsync, this one is narrowed to the branch held in
                // Contexto.Instance.IDFilial, so its result depends on the current context.
                PreparaSQLGet(oSQL, IDFilial: Contexto.Instance.IDFilial);
                return await oSQL.OpenAsync<FluxoDeAtividadeFilial>();
            }

        }

        public void Salvar(FluxoDeAtividadeFilial FluxoDeAtividadeFilial)
        {
            this.SaveChanges(FluxoDeAtividadeFilial);
        }

        public void Excluir(long IDFluxoDeAtividadeFilial)
        {
            this.Remove(IDFluxoDeAtividadeFilial);
        }

        /// <summary>
        /// Returns all branch links of one flow, whatever the current branch is. The async version
        /// below runs the same SQL.
        /// </summary>
        public List<FluxoDeAtividadeFilial> GetListPorFluxoDeAtividade(long IDFluxoDeAtividade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDFluxoDeAtividade: IDFluxoDeAtividade);
                return oSQL.Open<FluxoDeAtividadeFilial>();
            }

        }

        public async Task<List<FluxoDeAtividadeFilial>> GetListPorFluxoDeAtividadeAsync(long IDFluxoDeAtividade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDFluxoDeAtividade: IDFluxoDeAtividade);
                return await oSQL.OpenAsync<FluxoDeAtividadeFilial>();
            } 

        }


    }
}
