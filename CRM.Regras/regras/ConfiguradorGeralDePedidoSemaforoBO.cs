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
    /// Rules over ConfiguradorGeralDePedidoSemaforo: the reads and writes the screens make, through ConfiguradorGeralDePedidoSemaforoDAO.
    /// </summary>
    public partial class ConfiguradorGeralDePedidoSemaforoBO
    {
        private readonly ConfiguradorGeralDePedidoSemaforoDAO ConfiguradorGeralDePedidoSemaforoDAO;

        public ConfiguradorGeralDePedidoSemaforoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorGeralDePedidoSemaforoDAO = new ConfiguradorGeralDePedidoSemaforoDAO(TransactionDB, Controller);
        }

        public Task<List<ConfiguradorGeralDePedidoSemaforo>> GetListByIDConfiguradorGeralDePedidoClasseDeProdutoAsync(long IDConfiguradorGeralDePedido)
        {
            return ConfiguradorGeralDePedidoSemaforoDAO.GetListByIDConfiguradorGeralDePedidoClasseDeProdutoAsync(IDConfiguradorGeralDePedido);
        }

        public Task<List<ConfiguradorGeralDePedidoSemaforo>> GetListByIDConfiguradorGeralDePedidoProdutoAsync(long IDConfiguradorGeralDePedido)
        {
            return ConfiguradorGeralDePedidoSemaforoDAO.GetListByIDConfiguradorGeralDePedidoProdutoAsync(IDConfiguradorGeralDePedido);
        }
    }
}
