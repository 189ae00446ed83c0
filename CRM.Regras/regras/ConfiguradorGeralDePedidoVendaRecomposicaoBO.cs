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
    /// Rules over ConfiguradorGeralDePedidoVendaRecomposicao: the reads and writes the screens make, through ConfiguradorGeralDePedidoVendaRecomposicaoDAO.
    /// </summary>
    public partial class ConfiguradorGeralDePedidoVendaRecomposicaoBO
    {
        private readonly ConfiguradorGeralDePedidoVendaRecomposicaoDAO ConfiguradorGeralDePedidoVendaRecomposicaoDAO;

        public ConfiguradorGeralDePedidoVendaRecomposicaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorGeralDePedidoVendaRecomposicaoDAO = new ConfiguradorGeralDePedidoVendaRecomposicaoDAO(TransactionDB, Controller);
        }

        public Task<bool> GetExistsByIDClasseDeProdutoEIDConfiguradorGeralDePedidoAsync(List<long> IDsClasseDeProduto, long IDConfiguradorGeralDePedido)
        {
            return ConfiguradorGeralDePedidoVendaRecomposicaoDAO.GetExistsByIDClasseDeProdutoEIDConfiguradorGeralDePedidoAsync(IDsClasseDeProduto, IDConfiguradorGeralDePedido);
        }
    }
}
