/*
 * Thin layer over AbstractDAO for Solicitacaostatus. Each method passes its key or entity straight
 * to GetGeneric, GetGenericAsync, SaveChanges, SaveChangesAsync or Remove, with no SQL of its own.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class SolicitacaoStatusDAO : AbstractDAO<Solicitacaostatus>
    {

        public SolicitacaoStatusDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public Solicitacaostatus Get(long IDSolicitacaoStatus)
        {
            return GetGeneric(IDSolicitacaoStatus);
        }

        public async Task<Solicitacaostatus> GetAsync(long IDSolicitacaoStatus)
        {
            // Passes the two further arguments of GetGenericAsync as null explicitly.
            return await GetGenericAsync(IDSolicitacaoStatus,null,null);
        }

        public void Salvar(Solicitacaostatus SolicitacaoStatus)
        {
            SaveChanges(SolicitacaoStatus);
        }

        public async Task SalvarAsync(Solicitacaostatus SolicitacaoStatus)
        {
            await SaveChangesAsync(SolicitacaoStatus);
        }

        public void Remover(long IDSolicitacaoStatus)
        {
            Remove(IDSolicitacaoStatus);
        }


    }
}
