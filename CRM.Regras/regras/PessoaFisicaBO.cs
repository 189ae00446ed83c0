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
    /// Rules over PessoaFisica: the reads and writes the screens make, through PessoaFisicaDAO.
    /// </summary>
    public partial class PessoaFisicaBO
    {
        private readonly PessoaFisicaDAO PessoaFisicaDAO;

        public PessoaFisicaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            PessoaFisicaDAO = new PessoaFisicaDAO(TransactionDB, Controller, LimitResultados);
        }

        public Task<PessoaFisica> GetAsync(long IDPessoaFisica)
        {
            return PessoaFisicaDAO.GetAsync(IDPessoaFisica);
        }

        public Task<PessoaFisica> GetAsyncPorParceiro(long IDPArceiro)
        {
            return PessoaFisicaDAO.GetAsyncPorParceiro(IDPArceiro);
        }
    }
}
