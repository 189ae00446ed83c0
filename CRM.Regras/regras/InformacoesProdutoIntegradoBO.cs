using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over InformacoesProdutoIntegrado: the reads and writes the screens make, through InformacoesProdutoIntegradoDAO.
    /// </summary>
    public partial class InformacoesProdutoIntegradoBO
    {
        private readonly InformacoesProdutoIntegradoDAO InformacoesProdutoIntegradoDAO;

        public InformacoesProdutoIntegradoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            InformacoesProdutoIntegradoDAO = new InformacoesProdutoIntegradoDAO(TransactionDB, Controller);
        }

        public Entidades.entidades.InformacoesProdutoIntegrado GetInformacoesProdutoIntegradoByIDProdutoIDFilial(long IDProduto, long? IDFilial = null)
        {
            return InformacoesProdutoIntegradoDAO.GetInformacoesProdutoIntegradoByIDProdutoIDFilial(IDProduto, IDFilial);
        }
    }
}
