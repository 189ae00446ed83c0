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
    /// Rules over DepartamentoGeradorInsatisfacao: the reads and writes the screens make, through DepartamentoGeradorInsatisfacaoDAO.
    /// </summary>
    public partial class DepartamentoGeradorInsatisfacaoBO
    {
        private readonly DepartamentoGeradorInsatisfacaoDAO DepartamentoGeradorInsatisfacaoDAO;

        public DepartamentoGeradorInsatisfacaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            DepartamentoGeradorInsatisfacaoDAO = new DepartamentoGeradorInsatisfacaoDAO(TransactionDB, Controller);
        }

        public Task<List<DepartamentoGeradorInsatisfacao>> GetListDepartamentoGeradorInsatisfacaoAsync(long IdTipoInsatisfacao)
        {
            return DepartamentoGeradorInsatisfacaoDAO.GetListDepartamentoGeradorInsatisfacaoAsync(IdTipoInsatisfacao);
        }
    }
}
