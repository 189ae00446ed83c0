using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ContainerControleExecucaoDeServicos: the reads and writes the screens make, through ContainerControleExecucaoDeServicosDAO.
    /// </summary>
    public partial class ContainerControleExecucaoDeServicosBO
    {
        private readonly ContainerControleExecucaoDeServicosDAO ContainerControleExecucaoDeServicosDAO;

        public ContainerControleExecucaoDeServicosBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ContainerControleExecucaoDeServicosDAO = new ContainerControleExecucaoDeServicosDAO(TransactionDB, Controller);
        }

        public Task<List<ContainerControleExecucaoDeServicos>> GetInformacoesExecucaoServicosAsync(ContainerSSFiltro filtro)
        {
            return ContainerControleExecucaoDeServicosDAO.GetInformacoesExecucaoServicosAsync(filtro);
        }
    }
}
