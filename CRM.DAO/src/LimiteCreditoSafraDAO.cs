/*
 * Handles Limitecreditosafra persistence only through the inherited AbstractDAO members and adds
 * no queries.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class LimiteCreditoSafraDAO : AbstractDAO<Limitecreditosafra>
    {
        public LimiteCreditoSafraDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
    }
}
