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
    /// Rules over PessoaJuridica: the reads and writes the screens make, through PessoaJuridicaDAO.
    /// </summary>
    public partial class PessoaJuridicaBO
    {
        private readonly PessoaJuridicaDAO PessoaJuridicaDAO;

        public PessoaJuridicaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            PessoaJuridicaDAO = new PessoaJuridicaDAO(TransactionDB, Controller, LimitResultados);
        }

        public Task<PessoaJuridica> GetAsync(long IDPessoaJuridica)
        {
            return PessoaJuridicaDAO.GetAsync(IDPessoaJuridica);
        }

        public Task<PessoaJuridica> GetAsyncPorParceiro(long IDPArceiro)
        {
            return PessoaJuridicaDAO.GetAsyncPorParceiro(IDPArceiro);
        }
    }
}
