/*
 * Data access object for Localtipoparceiro that adds nothing beyond what AbstractDAO provides.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class LocalTipoParceiroDAO : AbstractDAO<Localtipoparceiro>
    {
        public LocalTipoParceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
    }
}
