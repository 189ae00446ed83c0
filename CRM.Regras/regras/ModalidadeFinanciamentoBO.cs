using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The financing modalities an order's bank data may take.
    /// </summary>
    public class ModalidadeFinanciamentoBO
    {
        private readonly ModalidadeFinanciamentoDAO ModalidadeFinanciamentoDAO;

        public ModalidadeFinanciamentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ModalidadeFinanciamentoDAO = new ModalidadeFinanciamentoDAO(TransactionDB, Controller);
        }

        public List<ModalidadeFinanciamento> GetListAtivos()
        {
            return ModalidadeFinanciamentoDAO.GetListAtivos();
        }
    }
}
