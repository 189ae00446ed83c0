/*
 * Gives Historicoproducaoentregue the base AbstractDAO data access, adding no queries and passing
 * the optional transaction and controller on.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class HistoricoProducaoEntregueDAO : AbstractDAO<Historicoproducaoentregue>
    {
        public HistoricoProducaoEntregueDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { 
        }
    }
}
