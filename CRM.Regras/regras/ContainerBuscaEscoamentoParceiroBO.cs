using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ContainerBuscaEscoamentoParceiro: the reads and writes the screens make, through ContainerBuscaEscoamentoParceiroDAO.
    /// </summary>
    public partial class ContainerBuscaEscoamentoParceiroBO
    {
        private readonly ContainerBuscaEscoamentoParceiroDAO ContainerBuscaEscoamentoParceiroDAO;

        public ContainerBuscaEscoamentoParceiroBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ContainerBuscaEscoamentoParceiroDAO = new ContainerBuscaEscoamentoParceiroDAO(TransactionDB, Controller);
        }

        public Task<List<ContainerBuscaEscoamentoParceiro>> GetListParaGridEscoamentoProduto(ContainerBuscaEscoamentoParceiroParam ContainerBuscaEscoamentoParceiroParam)
        {
            return ContainerBuscaEscoamentoParceiroDAO.GetListParaGridEscoamentoProduto(ContainerBuscaEscoamentoParceiroParam);
        }
    }
}
