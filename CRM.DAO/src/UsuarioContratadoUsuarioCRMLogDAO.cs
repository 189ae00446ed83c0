/*
 * Adds no queries of its own: everything this DAO does for UsuarioContratadoUsuarioCRMLog comes
 * from AbstractDAO, which receives the optional transaction and controller.
 */
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class UsuarioContratadoUsuarioCRMLogDAO : AbstractDAO<UsuarioContratadoUsuarioCRMLog>
    {
        public UsuarioContratadoUsuarioCRMLogDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
    }
}
