using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe DAO para a tabela TIPOBEMPATRIMONIAL
    /// </summary>
    public class TipoBemPatrimonialDAO : AbstractDAO<Tipobempatrimonial>
    {
        /// <summary>
        /// Construtor da classe TipoBemPatrimonialDAO
        /// </summary>
        /// <param name="TransactionDB"></param>
        /// <param name="Controller"></param>
        public TipoBemPatrimonialDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
    }
}
