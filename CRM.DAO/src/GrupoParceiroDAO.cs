/*
 * Gives Grupoparceiro the base AbstractDAO data access, passing the optional transaction and
 * controller on unchanged.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class GrupoParceiroDAO : AbstractDAO<Grupoparceiro>
    {
        public GrupoParceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { 
        }
    }
}
