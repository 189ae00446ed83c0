using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over EscoamentoProduto: the reads and writes the screens make, through EscoamentoProdutoDAO.
    /// </summary>
    public partial class EscoamentoProdutoBO
    {
        private readonly EscoamentoProdutoDAO EscoamentoProdutoDAO;

        public EscoamentoProdutoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            EscoamentoProdutoDAO = new EscoamentoProdutoDAO(TransactionDB, Controller, LimitResultados);
        }

        public Task<List<EscoamentoProduto>> GetListEscoamentoProdutoAsync(long IDEscoamentoParceiro, List<long> IDsProdutos = null)
        {
            return EscoamentoProdutoDAO.GetListEscoamentoProdutoAsync(IDEscoamentoParceiro, IDsProdutos);
        }

        public void Excluir(long IDREscoamentoProduto)
        {
            EscoamentoProdutoDAO.Excluir(IDREscoamentoProduto);
        }
    }
}
