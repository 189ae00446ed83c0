/*
 * Declares the TabelaComissao DAO, which adds nothing beyond AbstractDAO and passes its
 * constructor arguments to the base.
 */
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class TabelaComissaoDAO : AbstractDAO<TabelaComissao>
    {
        public TabelaComissaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
    }
}
