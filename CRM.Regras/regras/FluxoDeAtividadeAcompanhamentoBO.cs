using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over FluxoDeAtividadeAcompanhamento: the reads and writes the screens make, through FluxoDeAtividadeAcompanhamentoDAO.
    /// </summary>
    public partial class FluxoDeAtividadeAcompanhamentoBO
    {
        private readonly FluxoDeAtividadeAcompanhamentoDAO FluxoDeAtividadeAcompanhamentoDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public FluxoDeAtividadeAcompanhamentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            FluxoDeAtividadeAcompanhamentoDAO = new FluxoDeAtividadeAcompanhamentoDAO(TransactionDB, Controller);
        }

        public FluxoDeAtividadeAcompanhamento Get(long? IDFluxoDeAtividadeAcompanhamento = null)
        {
            return FluxoDeAtividadeAcompanhamentoDAO.Get(IDFluxoDeAtividadeAcompanhamento);
        }

        public FluxoDeAtividadeAcompanhamento Get(long IDFluxoDeAtividadeAcompanhamento)
        {
            return FluxoDeAtividadeAcompanhamentoDAO.Get(IDFluxoDeAtividadeAcompanhamento);
        }

        public Task<FluxoDeAtividadeAcompanhamento> GetAsync(long IDFluxoDeAtividadeAcompanhamento)
        {
            return FluxoDeAtividadeAcompanhamentoDAO.GetAsync(IDFluxoDeAtividadeAcompanhamento);
        }

        public FluxoDeAtividadeAcompanhamento VerificaExistenciaFluxo(long IDSafra, long IDVinculoImobiliario, long? IDTalhaoFisico = null, long? IDParceiro = null)
        {
            return FluxoDeAtividadeAcompanhamentoDAO.VerificaExistenciaFluxo(IDSafra, IDVinculoImobiliario, IDTalhaoFisico, IDParceiro);
        }

        public List<string> GetTodasAtividadesDaChaveAsync(long IDSafra, long IDParceiro, long IDPropriedade, long? IDTalhaoFisico)
        {
            return FluxoDeAtividadeAcompanhamentoDAO.GetTodasAtividadesDaChaveAsync(IDSafra, IDParceiro, IDPropriedade, IDTalhaoFisico);
        }

        /// <summary>
        /// Reopens a closed follow-up: it is back in progress (the state the DAO's open-follow-up
        /// queries select) and saved.
        /// </summary>
        public async Task ReabrirAsync(FluxoDeAtividadeAcompanhamento FluxoDeAtividadeAcompanhamento)
        {
            FluxoDeAtividadeAcompanhamento.Situacao = FluxoDeAtividadeAcompanhamentoSituacao.EmAndamento;
            await FluxoDeAtividadeAcompanhamentoDAO.SalvarAsync(FluxoDeAtividadeAcompanhamento);
        }
    }
}
