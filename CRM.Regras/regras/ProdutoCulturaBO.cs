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
    /// Rules over ProdutoCultura: the reads and writes the screens make, through ProdutoCulturaDAO.
    /// </summary>
    public partial class ProdutoCulturaBO
    {
        private readonly ProdutoCulturaDAO ProdutoCulturaDAO;

        public ProdutoCulturaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ProdutoCulturaDAO = new ProdutoCulturaDAO(TransactionDB, Controller);
        }

        public ProdutoCultura GetByIDProdutoEIDCultura(long iDProduto, long iDCultura)
        {
            return ProdutoCulturaDAO.GetByIDProdutoEIDCultura(iDProduto, iDCultura);
        }

        /// <summary>
        /// With no crop there is no product-crop link: null.
        /// </summary>
        public ProdutoCultura GetByIDProdutoEIDCultura(long iDProduto, long? iDCultura)
        {
            return iDCultura.HasValue ? ProdutoCulturaDAO.GetByIDProdutoEIDCultura(iDProduto, iDCultura.Value) : null;
        }
    }
}
