using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe DAO para a tabela TECNICOAGRONOMO
    /// </summary>
    public class TecnicoAgronomoDAO : AbstractDAO<Tecnicoagronomo>
    {
        /// <summary>
        /// Construtor da classe TecnicoAgronomoDAO
        /// </summary>
        /// <param name="TransactionDB"></param>
        /// <param name="Controller"></param>
        public TecnicoAgronomoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
    }
}
