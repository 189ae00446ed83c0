/*
 * Declares a DAO for ConflitoCadastroCRMLog with no members of its own, so all of its behaviour
 * comes from AbstractDAO<ConflitoCadastroCRMLog>.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConflitoCadastroCRMLogDAO : AbstractDAO<ConflitoCadastroCRMLog>
    {
        public ConflitoCadastroCRMLogDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }
    }
}
