using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over SSSolicitacao: the reads and writes the screens make, through SSSolicitacaoDAO.
    /// </summary>
    public partial class SSSolicitacaoBO
    {
        private readonly SSSolicitacaoDAO SSSolicitacaoDAO;

        public SSSolicitacaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            SSSolicitacaoDAO = new SSSolicitacaoDAO(TransactionDB, Controller);
        }

        public SSSolicitacao Get(Int64 IDSSSolicitacao)
        {
            return SSSolicitacaoDAO.Get(IDSSSolicitacao);
        }

        public Task<SSSolicitacao> GetAsync(Int64 IDSSSolicitacao)
        {
            return SSSolicitacaoDAO.GetAsync(IDSSSolicitacao);
        }

        public void AtualizaSituacaoSolicitacao(SSSolicitacao SSSolicitacao)
        {
            SSSolicitacaoDAO.AtualizaSituacaoSolicitacao(SSSolicitacao);
        }

        public Task<SSSolicitacao> GetAsync(long ID, Expression<Func<SSSolicitacao, object>>[] CamposConsulta = null, Expression<Func<SSSolicitacao, object>> CondicaoConsulta = null)
        {
            return SSSolicitacaoDAO.GetGenericAsync(ID, CamposConsulta, CondicaoConsulta);
        }

        public Task SalvarAsync(SSSolicitacao entity)
        {
            return SSSolicitacaoDAO.SaveChangesAsync(entity);
        }
    }
}
