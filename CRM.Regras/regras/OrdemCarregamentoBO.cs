using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over OrdemCarregamento: the reads and writes the screens make, through OrdemCarregamentoDAO.
    /// </summary>
    public partial class OrdemCarregamentoBO
    {
        private readonly OrdemCarregamentoDAO OrdemCarregamentoDAO;

        public OrdemCarregamentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            OrdemCarregamentoDAO = new OrdemCarregamentoDAO(TransactionDB, Controller);
        }

        public OrdemCarregamento Get(long? IDOrdemCarregamento = null)
        {
            return OrdemCarregamentoDAO.Get(IDOrdemCarregamento);
        }

        public Task RemoverAsync(OrdemCarregamento OrdemCarregamento)
        {
            return Task.Run(() => OrdemCarregamentoDAO.Remover(OrdemCarregamento.IDOrdemCarregamento));
        }

        public Task<OrdemCarregamento> GetAsync(long IDOrdemCarregamento)
        {
            return OrdemCarregamentoDAO.GetAsync(IDOrdemCarregamento);
        }
    }
}
