using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class CampoDemonstrativoProdutoEstagioDAO : AbstractDAO<CampoDemonstrativoProdutoEstagio>
    {
        public CampoDemonstrativoProdutoEstagioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Draws a new sequence number on every call, with no existence check, so each call saves
        /// the record under a fresh ID.
        /// </summary>
        public async Task Salvar(CampoDemonstrativoProdutoEstagio CampoDemonstrativoProdutoEstagio)
        {
            CampoDemonstrativoProdutoEstagio.IDCampoDemonstrativoProdutoEstagio = Controller.GetNextID(CampoDemonstrativoProdutoEstagio.__TableName, TransactionDB: TransactionDB);

            await SaveChangesAsync(CampoDemonstrativoProdutoEstagio);
        }

        public void Remover(long IDCampoDemonstrativoProdutoEstagio)
        {
            Remove(IDCampoDemonstrativoProdutoEstagio);
        }
    }
}
