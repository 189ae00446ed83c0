/*
 * Data-access class for CondicaoDePagamentoSafra that adds nothing to AbstractDAO and only passes
 * the optional transaction and controller to the base constructor.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class CondicaoDePagamentoSafraDAO : AbstractDAO<CondicaoDePagamentoSafra>
    {
        public CondicaoDePagamentoSafraDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
                  : base(TransactionDB, Controller)
        {

        }
    }
}
