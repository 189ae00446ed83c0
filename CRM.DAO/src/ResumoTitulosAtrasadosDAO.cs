/*
 * Data-access class for Resumotitulosatrasados rows; it adds no queries and hands the transaction
 * and controller to AbstractDAO.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ResumoTitulosAtrasadosDAO : AbstractDAO<Resumotitulosatrasados>
    {
        public ResumoTitulosAtrasadosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) 
                : base(TransactionDB, Controller)
        {
        }
    }
}
