/*
 * Thin data-access wrapper for Tiposolicitacao records. Every public method forwards straight to
 * an inherited AbstractDAO helper (GetGeneric, GetGenericAsync, SaveChanges, SaveChangesAsync,
 * Remove) keyed by the record's long id, so lookup, persistence and deletion behaviour all come
 * from the base class.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao {

    public class TipoSolicitacaoDAO : AbstractDAO<Tiposolicitacao> {

        public TipoSolicitacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) {

        }

        public Tiposolicitacao Get(long IDTipoSolicitacao) {
            return GetGeneric(IDTipoSolicitacao);
        }

        public async Task<Tiposolicitacao> GetAsync(long IDTipoSolicitacao) {
            return await GetGenericAsync(IDTipoSolicitacao);
        }

        public void Salvar(Tiposolicitacao TipoSolicitacao) {
            SaveChanges(TipoSolicitacao);
        }

        public async Task SalvarAsync(Tiposolicitacao TipoSolicitacao) {
            await SaveChangesAsync(TipoSolicitacao);
        }

        /// <summary>
        /// Removal takes only the id, so callers do not need to load the entity first.
        /// </summary>
        public void Remover(long IDTipoSolicitacao) {
            Remove(IDTipoSolicitacao);
        }
    }
}
