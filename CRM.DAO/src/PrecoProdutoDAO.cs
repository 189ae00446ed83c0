/*
 * DAO for Precoproduto entities, built entirely on the inherited AbstractDAO behaviour, with the
 * same optional constructor arguments.
 */
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PrecoProdutoDAO : AbstractDAO<Precoproduto>
    {
        #region Construtores
        public PrecoProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        #endregion
    }
}
