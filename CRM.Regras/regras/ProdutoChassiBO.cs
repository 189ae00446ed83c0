using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The chassis of a machine product an order item may take.
    /// </summary>
    public class ProdutoChassiBO
    {
        private readonly ProdutoChassiDAO ProdutoChassiDAO;

        public ProdutoChassiBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ProdutoChassiDAO = new ProdutoChassiDAO(TransactionDB, Controller);
        }

        public List<ProdutoChassi> GetListByIDProduto(long IDProduto)
        {
            return ProdutoChassiDAO.GetList(IDProduto);
        }

        /// <summary>
        /// The product's chassis for the picker (those of the price table when the item uses one),
        /// by the text typed.
        /// </summary>
        public Task<List<ProdutoChassi>> GetListByIDProdutoSeletorAsync(long IDProduto, bool UsaTabela, string ChaveBusca)
        {
            return ProdutoChassiDAO.GetListSeletorAsync(IDProduto, UsaTabela, ChaveBusca);
        }
    }
}
