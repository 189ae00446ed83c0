using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.UDT;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over SSServico: the reads and writes the screens make, through SSServicoDAO.
    /// </summary>
    public partial class SSServicoBO
    {
        private readonly SSServicoDAO SSServicoDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public SSServicoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            SSServicoDAO = new SSServicoDAO(TransactionDB, Controller);
        }

        public SSServico Get(long IDSSServico)
        {
            return SSServicoDAO.Get(IDSSServico);
        }

        public Task<SSServico> GetAsync(long IDSSServico)
        {
            return SSServicoDAO.GetAsync(IDSSServico);
        }

        public Task<List<SSServico>> GetByListAsync(long IDSSSolicitacao = -1L, string Alias = null)
        {
            return SSServicoDAO.GetByListAsync(IDSSSolicitacao, Alias);
        }

        public void Salvar(SSServico entity)
        {
            SSServicoDAO.SaveChanges(entity);
        }

        /// <summary>
        /// Stores the signature taken on the service in its saved row, leaving the row's other
        /// columns as they were saved.
        /// </summary>
        public async Task AtualizarAssinaturaAsync(SSServico servico)
        {
            var salvo = await SSServicoDAO.GetAsync(servico.IDSSServico);
            if (salvo == null)
                return;
            salvo.Assinatura = servico.Assinatura;
            await SSServicoDAO.AtualizarAsync(salvo);
        }

        /// <summary>
        /// The services of the request; with CarregarServico each comes with its service
        /// (ServicoEntidade).
        /// </summary>
        public async Task<List<SSServico>> GetByListAsync(long IDSSSolicitacao, bool CarregarServico)
        {
            var servicos = await SSServicoDAO.GetByListAsync(IDSSSolicitacao);
            if (CarregarServico)
            {
                var servicoDAO = new ServicoDAO(SSServicoDAO.TransactionDB);
                foreach (var servico in servicos)
                    servico.ServicoEntidade = servicoDAO.GetGeneric(servico.IDServico);
            }
            return servicos;
        }

    
        /// <summary>
        /// The service of a request; with CarregaDependencias also the service it names and its
        /// hour entries.
        /// </summary>
        public SSServico Get(long IDSSServico, bool CarregaDependencias)
        {
            var SSServico = SSServicoDAO.Get(IDSSServico);
            if (SSServico != null && CarregaDependencias)
                CarregaDependenciasServico(SSServico);
            return SSServico;
        }

        /// <summary>
        /// The services of a request as the execution screen edits them; with CarregaDependencias
        /// each with its service and hour entries.
        /// </summary>
        public async Task<List<SSServico>> GetByListParaEdicaoAsync(long IDSSSolicitacao, bool CarregaDependencias)
        {
            var Lista = await SSServicoDAO.GetByListAsync(IDSSSolicitacao);
            if (CarregaDependencias)
                Lista.ForEach(CarregaDependenciasServico);
            return Lista;
        }

        private void CarregaDependenciasServico(SSServico SSServico)
        {
            SSServico.ServicoEntidade = new ServicoDAO(TransactionDB, Controller).GetGeneric(SSServico.IDServico);
            SSServico.listLancamentos = new SSServicoLancamentoDAO(TransactionDB, Controller).GetListByIDSSServico(SSServico.IDSSServico);
        }
    }
}
