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
    /// Rules over PVConfiguradorTipoNegociacao: the reads and writes the screens make, through PVConfiguradorTipoNegociacaoDAO.
    /// </summary>
    public partial class PVConfiguradorTipoNegociacaoBO
    {
        private readonly PVConfiguradorTipoNegociacaoDAO PVConfiguradorTipoNegociacaoDAO;

        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public PVConfiguradorTipoNegociacaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            PVConfiguradorTipoNegociacaoDAO = new PVConfiguradorTipoNegociacaoDAO(TransactionDB, Controller);
        }

        public Task<PVConfiguradorTipoNegociacao> GetAsync(long IDPVConfiguradorTipoNegociacao)
        {
            return PVConfiguradorTipoNegociacaoDAO.GetAsync(IDPVConfiguradorTipoNegociacao);
        }

        private readonly PVConfiguradorTipoNegociacao Configurador;

        /// <summary>Rules over the given negotiation-type configurator.</summary>
        public PVConfiguradorTipoNegociacaoBO(PVConfiguradorTipoNegociacao Configurador) : this()
        {
            this.Configurador = Configurador;
        }

        /// <summary>
        /// The partner's points on the product up to the date: the quantity of the product in the
        /// partner's orders of the configurator's negotiation type sold until then (none without a
        /// product).
        /// </summary>
        public Task<decimal> GetResumoPontosAsync(Produto Produto, long IDParceiro, DateTime Data)
        {
            if (Produto == null)
                return Task.FromResult(0m);
            return new PVPedidoItemDAO().GetQuantidadeProdutoParceiroAteAsync(Produto.IDProduto, IDParceiro, Data, Configurador?.IDPVTipoDeNegociacao);
        }

        /// <summary>
        /// The configurator a sales order takes: the one for the deal type in the branch, else the
        /// deal type's without branch, else the general one; with its observation fields.
        /// </summary>
        public async Task<PVConfiguradorTipoNegociacao> GetParaPedidoVendaAsync(long IDPVTipoDeNegociacao, long IDFilial)
        {
            var DAO = PVConfiguradorTipoNegociacaoDAO;
            var configurador = await DAO.GetEspecificoTipoNegociacaoFilialAsync(IDPVTipoDeNegociacao, IDFilial)
                ?? await DAO.GetEspecificoTipoNegociacaoSemFilialAsync(IDPVTipoDeNegociacao)
                ?? await DAO.GetEspecificoSemTipoNegociacaoSemFilialAsync();
            if (configurador != null)
                configurador.ListaObservacao = new PVConfiguradorTipoNegociacaoObservacaoDAO(TransactionDB, Controller).GetListObservacaoByIDPVConfiguradorTipoNegociacao(configurador.IDPVConfiguradorTipoNegociacao);
            return configurador;
        }
    }
}
