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
    /// Rules over Fornecedor: the reads and writes the screens make, through FornecedorDAO.
    /// </summary>
    public partial class FornecedorBO
    {
        private readonly FornecedorDAO FornecedorDAO;

        public FornecedorBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            FornecedorDAO = new FornecedorDAO(TransactionDB, Controller);
        }

        public Fornecedor Get(long IDFornecedor)
        {
            return FornecedorDAO.Get(IDFornecedor);
        }

        public List<Fornecedor> GetList(string Descricao = "")
        {
            return FornecedorDAO.GetList(Descricao);
        }

        public List<Fornecedor> GetListPorTipoFornecedor(long IDTipoFornecedor)
        {
            return FornecedorDAO.GetListPorTipoFornecedor(IDTipoFornecedor);
        }
    }
}
