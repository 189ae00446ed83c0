/*
 * Reads and writes FLUXODEATIVIDADEPERFILACESSO rows, which tie a workflow to access profiles.
 * Every reader shares PreparaSQLGet, which starts from WHERE 1 = 1 and appends an AND clause for
 * the row ID or the flow ID when given. The query object is created on the DAO's TransactionDB and
 * disposed by using once the list is read. Salvar and Excluir pass straight to the AbstractDAO
 * base.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class FluxoDeAtividadePerfilAcessoDAO : AbstractDAO<FluxoDeAtividadePerfilAcesso>
    {
        public FluxoDeAtividadePerfilAcessoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        private void PreparaSQLGet(ISQLQuery oSQL, long? IDFluxoDeAtividadePerfilAcesso = null, long? IDFluxoDeAtividade = null)
        {
            // For example, IDFluxoDeAtividade 12 alone yields "WHERE 1 = 1 AND IDFLUXODEATIVIDADE
            // = 12". No ORDER BY is added, so row order is not fixed.
            oSQL.SQL = "SELECT " + this.GetStringPersistableAttributes() + @"
                            FROM FLUXODEATIVIDADEPERFILACESSO
                           WHERE 1 = 1 ";

            if (IDFluxoDeAtividadePerfilAcesso.HasValue)
            {
                oSQL.SQL += string.Format(" AND IDFLUXODEATIVIDADEPERFILACESSO = {0} ", IDFluxoDeAtividadePerfilAcesso);

            }

            if (IDFluxoDeAtividade.HasValue)
            {
                oSQL.SQL += string.Format(" AND IDFLUXODEATIVIDADE = {0} ", IDFluxoDeAtividade);

            }
        }

        /// <summary>
        /// No filter is passed, so this returns the profile rows of every flow.
        /// </summary>
        public async Task<List<FluxoDeAtividadePerfilAcesso>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<FluxoDeAtividadePerfilAcesso>();
            }

        }

        public void Salvar(FluxoDeAtividadePerfilAcesso FluxoDeAtividadePerfilAcesso)
        {
            this.SaveChanges(FluxoDeAtividadePerfilAcesso);
        }

        public void Excluir(long IDFluxoDeAtividadePerfilAcesso)
        {
            this.Remove(IDFluxoDeAtividadePerfilAcesso);
        }

        /// <summary>
        /// Returns the profile rows of one flow. The async twin below runs the same SQL.
        /// </summary>
        public List<FluxoDeAtividadePerfilAcesso> GetListPorFluxoDeAtividade(long IDFluxoDeAtividade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDFluxoDeAtividade: IDFluxoDeAtividade);
                return oSQL.Open<FluxoDeAtividadePerfilAcesso>();
            }

        }

        public async Task<List<FluxoDeAtividadePerfilAcesso>> GetListPorFluxoDeAtividadeAsync(long IDFluxoDeAtividade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDFluxoDeAtividade: IDFluxoDeAtividade);
                return await oSQL.OpenAsync<FluxoDeAtividadePerfilAcesso>();
            }

        }


    }
}
