using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PivotipoDAO : AbstractDAO<Pivotipo>
    {
        public PivotipoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public Pivotipo Get(long IDPivotipo)
        {
            return GetGeneric(IDPivotipo);
        }
    }
}
