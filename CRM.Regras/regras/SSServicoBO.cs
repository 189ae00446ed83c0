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
