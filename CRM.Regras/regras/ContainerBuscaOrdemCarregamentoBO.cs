using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.enums;
using Drarator.Commom;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ContainerBuscaOrdemCarregamento: the reads and writes the screens make, through ContainerBuscaOrdemCarregamentoDAO.
    /// </summary>
    public partial class ContainerBuscaOrdemCarregamentoBO
    {
        private readonly ContainerBuscaOrdemCarregamentoDAO ContainerBuscaOrdemCarregamentoDAO;

        public ContainerBuscaOrdemCarregamentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ContainerBuscaOrdemCarregamentoDAO = new ContainerBuscaOrdemCarregamentoDAO(TransactionDB, Controller);
        }

        public Task<List<ContainerBuscaOrdemCarregamento>> GetListParaGridOrdemCarregamentoAsync(ContainerBuscaOrdemCarregamentoParam Parametros)
        {
            return ContainerBuscaOrdemCarregamentoDAO.GetListParaGridOrdemCarregamentoAsync(Parametros);
        }
    }
}
