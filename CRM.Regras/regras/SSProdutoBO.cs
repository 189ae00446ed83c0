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
    /// Rules over SSProduto: the reads and writes the screens make, through SSProdutoDAO.
    /// </summary>
    public partial class SSProdutoBO
    {
        private readonly SSProdutoDAO SSProdutoDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public SSProdutoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            SSProdutoDAO = new SSProdutoDAO(TransactionDB, Controller);
        }

        public Task<SSProduto> GetAsync(long IDSSProduto)
        {
            return SSProdutoDAO.GetAsync(IDSSProduto);
        }

        public Task<List<SSProduto>> GetListBySSSolicitacaoAsync(long IDSSSolicitacao)
        {
            return SSProdutoDAO.GetListBySSSolicitacaoAsync(IDSSSolicitacao);
        }

        public Task<SSProduto> GetAsync(long ID, Expression<Func<SSProduto, object>>[] CamposConsulta = null, Expression<Func<SSProduto, object>> CondicaoConsulta = null)
        {
            return SSProdutoDAO.GetGenericAsync(ID, CamposConsulta, CondicaoConsulta);
        }

        public Task SalvarAsync(SSProduto entity)
        {
            return SSProdutoDAO.SaveChangesAsync(entity);
        }

        public bool Remover(long ID)
        {
            return SSProdutoDAO.Remove(ID);
        }
    
        /// <summary>
        /// The request's product line; with CarregaDependencias also its product.
        /// </summary>
        public async Task<SSProduto> GetAsync(long IDSSProduto, bool CarregaDependencias)
        {
            var SSProduto = await SSProdutoDAO.GetAsync(IDSSProduto);
            if (SSProduto != null && CarregaDependencias)
                SSProduto.ProdutoEntidade = await new ProdutoDAO(TransactionDB, Controller).GetGenericAsync(SSProduto.IDProduto);
            return SSProduto;
        }
    }
}
