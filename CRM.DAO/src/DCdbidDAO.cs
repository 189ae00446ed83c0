/*
 * Binds the base DAO to DCDbId without adding any queries, so every operation is inherited.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao {
    public class DCdbidDAO : AbstractDAO<DCDbId> {
        public DCdbidDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
    }
}
