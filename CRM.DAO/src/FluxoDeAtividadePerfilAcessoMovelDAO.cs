/*
 * Reads and writes FLUXODEATIVIDADEPERFILACESSOMOVEL rows, kept in a table of their own apart from
 * FLUXODEATIVIDADEPERFILACESSO. The shape matches the sibling DAOs: PreparaSQLGet composes a
 * SELECT of the persistable columns with optional ID filters, and each reader runs that SQL on a
 * new ISQLQuery tied to TransactionDB. Persistence is left to AbstractDAO.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class FluxoDeAtividadePerfilAcessoMovelDAO : AbstractDAO<FluxoDeAtividadePerfilAcessoMovel>
    {
        public FluxoDeAtividadePerfilAcessoMovelDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        private void PreparaSQLGet(ISQLQuery oSQL, long? IDFluxoDeAtividadePerfilAcessoMovel = null, long? IDFluxoDeAtividade = null)
        {
            // The two filters are independent, and passing both joins them with AND, so a row ID
            // that belongs to another flow yields an empty list. GetListAsync passes neither
            // filter and therefore reads the whole table.
            oSQL.SQL = "SELECT " + this.GetStringPersistableAttributes() + @"
                            FROM FLUXODEATIVIDADEPERFILACESSOMOVEL
                           WHERE 1 = 1 ";

            if (IDFluxoDeAtividadePerfilAcessoMovel.HasValue)
            {
                oSQL.SQL += string.Format(" AND IDFLUXODEATIVIDADEPERFILACESSOMOVEL = {0} ", IDFluxoDeAtividadePerfilAcessoMovel);

            }

            if (IDFluxoDeAtividade.HasValue)
            {
                oSQL.SQL += string.Format(" AND IDFLUXODEATIVIDADE = {0} ", IDFluxoDeAtividade);

            }
        }

        public async Task<List<FluxoDeAtividadePerfilAcessoMovel>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<FluxoDeAtividadePerfilAcessoMovel>();
            }

        }

        public void Salvar(FluxoDeAtividadePerfilAcessoMovel FluxoDeAtividadePerfilAcessoMovel)
        {
            this.SaveChanges(FluxoDeAtividadePerfilAcessoMovel);
        }

        /// <summary>
        /// Deletes by primary key through the base Remove. Nothing here checks first that the row
        /// exists.
        /// </summary>
        public void Excluir(long IDFluxoDeAtividadePerfilAcessoMovel)
        {
            this.Remove(IDFluxoDeAtividadePerfilAcessoMovel);
        }

        /// <summary>
        /// The sync and async readers below differ only in Open versus OpenAsync, and both filter
        /// by flow alone.
        /// </summary>
        public List<FluxoDeAtividadePerfilAcessoMovel> GetListPorFluxoDeAtividade(long IDFluxoDeAtividade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDFluxoDeAtividade: IDFluxoDeAtividade);
                return oSQL.Open<FluxoDeAtividadePerfilAcessoMovel>();
            }

        }

        public async Task<List<FluxoDeAtividadePerfilAcessoMovel>> GetListPorFluxoDeAtividadeAsync(long IDFluxoDeAtividade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDFluxoDeAtividade: IDFluxoDeAtividade);
                return await oSQL.OpenAsync<FluxoDeAtividadePerfilAcessoMovel>();
            }

        }


    }
}
