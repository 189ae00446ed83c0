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
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public SSSolicitacaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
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
    
        /// <summary>
        /// The request; with CarregaDependencias also its partner, site and request type,
        /// with CarregaServicos also its services (each with its service and hour entries).
        /// </summary>
        public SSSolicitacao Get(long IDSSSolicitacao, bool CarregaDependencias, bool CarregaServicos)
        {
            var SSSolicitacao = SSSolicitacaoDAO.Get(IDSSSolicitacao);
            if (SSSolicitacao == null)
                return null;
            if (CarregaDependencias)
                CarregaDependenciasSolicitacao(SSSolicitacao);
            if (CarregaServicos)
                SSSolicitacao.SSServicoLista = new SSServicoBO(TransactionDB, Controller).GetByListParaEdicaoAsync(IDSSSolicitacao, true).GetAwaiter().GetResult();
            return SSSolicitacao;
        }

        /// <summary>
        /// The request; with CarregaDependencias also its partner, site, request type and
        /// services.
        /// </summary>
        public async Task<SSSolicitacao> GetAsync(long IDSSSolicitacao, bool CarregaDependencias)
        {
            var SSSolicitacao = await SSSolicitacaoDAO.GetAsync(IDSSSolicitacao);
            if (SSSolicitacao == null || !CarregaDependencias)
                return SSSolicitacao;
            CarregaDependenciasSolicitacao(SSSolicitacao);
            SSSolicitacao.SSServicoLista = await new SSServicoBO(TransactionDB, Controller).GetByListParaEdicaoAsync(IDSSSolicitacao, true);
            return SSSolicitacao;
        }

        private void CarregaDependenciasSolicitacao(SSSolicitacao SSSolicitacao)
        {
            if (SSSolicitacao.IDParceiro.HasValue)
                SSSolicitacao.ParceiroEntidade = new ParceiroDAO(TransactionDB, Controller).GetPorID(SSSolicitacao.IDParceiro.Value, true);
            if (SSSolicitacao.IDLocal.HasValue)
                SSSolicitacao.LocalEntidade = new LocalDAO(TransactionDB, Controller).GetGeneric(SSSolicitacao.IDLocal.Value);
            if (SSSolicitacao.IDTiposDeSolicitacaoDeServico.HasValue)
                SSSolicitacao.TiposDeSolicitacaoDeServicoEntidade = new TiposDeSolicitacaoDeServicoDAO(TransactionDB, Controller).Get(SSSolicitacao.IDTiposDeSolicitacaoDeServico.Value);
        }

        /// <summary>
        /// Moves the request to the given situation and saves it.
        /// </summary>
        public void AtualizaSituacaoSolicitacao(SSSolicitacao SSSolicitacao, SSSolicitacao_Situacao Situacao)
        {
            SSSolicitacao.Situacao = (int)Situacao;
            SSSolicitacaoDAO.AtualizaSituacaoSolicitacao(SSSolicitacao);
        }
    }
}
