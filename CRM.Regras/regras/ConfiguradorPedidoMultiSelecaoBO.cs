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
    /// Rules over ConfiguradorPedidoMultiSelecao: the reads and writes the screens make, through ConfiguradorPedidoMultiSelecaoDAO.
    /// </summary>
    public partial class ConfiguradorPedidoMultiSelecaoBO
    {
        private readonly ConfiguradorPedidoMultiSelecaoDAO ConfiguradorPedidoMultiSelecaoDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public ConfiguradorPedidoMultiSelecaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            ConfiguradorPedidoMultiSelecaoDAO = new ConfiguradorPedidoMultiSelecaoDAO(TransactionDB, Controller);
        }

        public Task<ConfiguradorPedidoMultiSelecao> GetFirstAsync()
        {
            return ConfiguradorPedidoMultiSelecaoDAO.GetFirstAsync();
        }
    

        /// <summary>
        /// The configurator with, when CarregarListas, its field rules (delivery forecast,
        /// irrigation, agronomic prescription) and the active order and sale types. With
        /// CarregarClassesHierarquia each rule's list of product classes is present (empty when
        /// the rule names none), so the screens can match them without null checks.
        /// </summary>
        public async Task<ConfiguradorPedidoMultiSelecao> GetFirstAsync(bool CarregarListas, bool CarregarClassesHierarquia = false)
        {
            var Configurador = await ConfiguradorPedidoMultiSelecaoDAO.GetFirstAsync();
            if (Configurador == null || !CarregarListas)
                return Configurador;

            long ID = Configurador.IDConfiguradorPedidoMultiSelecao;
            Configurador.ListPrevisaoEntrega = await new ConfiguradorPedidoMultiSelecaoPrevisaoEntregaDAO(TransactionDB, Controller).GetListConfiguradorPedidoMultiSelecaoPrevisaoEntregaAsync(ID);
            Configurador.ListIrrigacao = await new ConfiguradorPedidoMultiSelecaoIrrigacaoDAO(TransactionDB, Controller).GetListConfiguradorPedidoMultiSelecaoIrrigacaoAsync(ID);
            Configurador.ListReceituarioAgronomico = await new ConfiguradorPedidoMultiSelecaoReceituarioAgronomicoDAO(TransactionDB, Controller).GetListConfiguradorPedidoMultiSelecaoReceituarioAgronomicoAsync(ID);
            Configurador.ListTipoDeOrdem = await new TipoDeOrdemDAO(TransactionDB, Controller).GetListTipoDeOrdemAsync(true);
            Configurador.ListTipoDeVenda = await new TipoDeVendaDAO(TransactionDB, Controller).GetListTipoDeVendaAsync();

            if (CarregarClassesHierarquia)
            {
                Configurador.ListPrevisaoEntrega.ForEach(x => x.ListIDClassesHierarquiaInferiores ??= new List<long>());
                Configurador.ListIrrigacao.ForEach(x => x.ListIDClassesHierarquiaInferiores ??= new List<long>());
                Configurador.ListReceituarioAgronomico.ForEach(x => x.ListIDClassesHierarquiaInferiores ??= new List<long>());
                Configurador.ListTipoDeOrdem.ForEach(x => x.ListIDClassesHierarquiaInferiores ??= new List<long>());
                Configurador.ListTipoDeVenda.ForEach(x => x.ListIDClassesHierarquiaInferiores ??= new List<long>());
            }
            return Configurador;
        }
    }
}
