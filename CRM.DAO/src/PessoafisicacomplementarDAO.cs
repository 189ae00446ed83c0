/*
 * Data-access class for Pessoafisicacomplementar that adds nothing to AbstractDAO.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PessoafisicacomplementarDAO : AbstractDAO<Pessoafisicacomplementar>
    {
        public PessoafisicacomplementarDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller) { }
    }
}
