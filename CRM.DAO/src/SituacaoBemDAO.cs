/*
 * Gives data access for Situacaobem records by passing its constructor arguments to the
 * AbstractDAO base, with no members of its own.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class SituacaoBemDAO : AbstractDAO<Situacaobem>
    {
        public SituacaoBemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
    }
}
