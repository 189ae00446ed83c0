/*
 * Gives TipoFeriado data access only through inherited AbstractDAO members, adding no queries of
 * its own.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Contexto = CRM.DAO.Contexto;

namespace CRM.DAO.dao
{
    public class TipoFeriadoDAO : AbstractDAO<TipoFeriado>
    {
        /// <summary>
        /// Both arguments default to null and pass straight to the AbstractDAO base constructor.
        /// </summary>
        public TipoFeriadoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
    }
}
