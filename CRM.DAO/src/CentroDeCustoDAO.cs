/*
 * Data access for Centrodecusto that adds only a constructor forwarding its optional transaction
 * and controller to AbstractDAO.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class CentroDeCustoDAO : AbstractDAO<Centrodecusto>
    {
        public CentroDeCustoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
    }
}
