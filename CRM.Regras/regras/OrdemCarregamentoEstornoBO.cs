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
    /// Rules over OrdemCarregamentoEstorno: the reads and writes the screens make, through OrdemCarregamentoEstornoDAO.
    /// </summary>
    public partial class OrdemCarregamentoEstornoBO
    {
        private readonly OrdemCarregamentoEstornoDAO OrdemCarregamentoEstornoDAO;

        public OrdemCarregamentoEstornoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            OrdemCarregamentoEstornoDAO = new OrdemCarregamentoEstornoDAO(TransactionDB, Controller);
        }

        public Task Salvar(OrdemCarregamentoEstorno OrdemCarregamentoEstorno)
        {
            return OrdemCarregamentoEstornoDAO.SalvarAsync(OrdemCarregamentoEstorno);
        }
    }
}
