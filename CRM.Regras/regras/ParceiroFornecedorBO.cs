using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ParceiroFornecedor: the reads and writes the screens make, through ParceiroFornecedorDAO.
    /// </summary>
    public partial class ParceiroFornecedorBO
    {
        private readonly ParceiroFornecedorDAO ParceiroFornecedorDAO;

        public ParceiroFornecedorBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ParceiroFornecedorDAO = new ParceiroFornecedorDAO(TransactionDB, Controller);
        }

        public List<ParceiroFornecedor> GetListPorParceiro(long IDParceiro)
        {
            return ParceiroFornecedorDAO.GetListPorParceiro(IDParceiro);
        }
    }
}
