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

        public ConfiguradorPedidoMultiSelecaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorPedidoMultiSelecaoDAO = new ConfiguradorPedidoMultiSelecaoDAO(TransactionDB, Controller);
        }

        public Task<ConfiguradorPedidoMultiSelecao> GetFirstAsync()
        {
            return ConfiguradorPedidoMultiSelecaoDAO.GetFirstAsync();
        }
    }
}
