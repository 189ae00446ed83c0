/*
 * Gives Limitecreditoparceiro rows only the persistence members AbstractDAO provides and adds no
 * queries of its own.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class LimiteCreditoParceiroDAO : AbstractDAO<Limitecreditoparceiro>
    {
        public LimiteCreditoParceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
    }
}
