/*
 * Persists Vendedorfilial through the inherited AbstractDAO members, with no queries of its own.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class VendedorFilialDAO : AbstractDAO<Vendedorfilial>
    {
        public VendedorFilialDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
    }
}
