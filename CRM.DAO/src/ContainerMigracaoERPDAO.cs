/*
 * Data access object for ContainerMigracaoERP with no queries of its own; it only passes the
 * optional transaction and controller to AbstractDAO.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades;

namespace CRM.DAO.dao
{
    public class ContainerMigracaoERPDAO : AbstractDAO<ContainerMigracaoERP>
    {
        public ContainerMigracaoERPDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
    }
}
