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
        /// A record not yet in the table draws a new sequence number; an existing one keeps its ID
        /// and is updated.
        /// </summary>
        public async Task Salvar(CampoDemonstrativoProdutoEstagio CampoDemonstrativoProdutoEstagio)
        {
            if (!await GetGenericExistsAsync(CampoDemonstrativoProdutoEstagio))
                CampoDemonstrativoProdutoEstagio.IDCampoDemonstrativoProdutoEstagio = Controller.GetNextID(CampoDemonstrativoProdutoEstagio.__TableName, TransactionDB: TransactionDB);

            await SaveChangesAsync(CampoDemonstrativoProdutoEstagio);
        }

        public void Remover(long IDCampoDemonstrativoProdutoEstagio)
        {
            Remove(IDCampoDemonstrativoProdutoEstagio);
        }
    }
}
