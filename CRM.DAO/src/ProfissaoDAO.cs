/*
 * Gives Profissao records the inherited base DAO behaviour and adds no queries of its own.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ProfissaoDAO : AbstractDAO<Profissao>
    {
        public ProfissaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
    }
}
