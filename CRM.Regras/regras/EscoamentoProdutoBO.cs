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
        private readonly EscoamentoProdutoPeriodoDAO EscoamentoProdutoPeriodoDAO;

        public EscoamentoProdutoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            EscoamentoProdutoPeriodoDAO = new EscoamentoProdutoPeriodoDAO(TransactionDB, Controller);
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

        /// <summary>
        /// Deletes the product of the outflow; with ExcluirPeriodos its periods go first.
        /// </summary>
        public void Excluir(long IDREscoamentoProduto, bool ExcluirPeriodos)
        {
            if (ExcluirPeriodos)
            {
                foreach (var periodo in EscoamentoProdutoPeriodoDAO.GetListEscoamentoProdutoPeriodos(IDREscoamentoProduto) ?? new List<EscoamentoProdutoPeriodo>())
                    EscoamentoProdutoPeriodoDAO.Excluir(periodo.IDEscoamentoProdutoPeriodo);
            }
            EscoamentoProdutoDAO.Excluir(IDREscoamentoProduto);
        }
    }
}
