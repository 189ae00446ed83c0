using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Financing modalities (MODALIDADEFINANCIAMENTO) of the bank data of an order; a null ATIVO
    /// counts as inactive.
    /// </summary>
    public class ModalidadeFinanciamentoDAO : AbstractDAO<ModalidadeFinanciamento>
    {
        public ModalidadeFinanciamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }

        public List<ModalidadeFinanciamento> GetListAtivos()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM MODALIDADEFINANCIAMENTO
                               WHERE COALESCE(ATIVO, 0) = 1
                               ORDER BY DESCRICAO";
                return oSQL.Open<ModalidadeFinanciamento>();
            }
        }
    }
}
