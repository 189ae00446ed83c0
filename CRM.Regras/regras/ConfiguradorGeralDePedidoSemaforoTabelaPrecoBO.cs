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
    /// Rules over ConfiguradorGeralDePedidoSemaforoTabelaPreco: the reads and writes the screens make, through ConfiguradorGeralDePedidoSemaforoTabelaPrecoDAO.
    /// </summary>
    public partial class ConfiguradorGeralDePedidoSemaforoTabelaPrecoBO
    {
        private readonly ConfiguradorGeralDePedidoSemaforoTabelaPrecoDAO ConfiguradorGeralDePedidoSemaforoTabelaPrecoDAO;

        public ConfiguradorGeralDePedidoSemaforoTabelaPrecoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorGeralDePedidoSemaforoTabelaPrecoDAO = new ConfiguradorGeralDePedidoSemaforoTabelaPrecoDAO(TransactionDB, Controller);
        }

        public Task<List<ConfiguradorGeralDePedidoSemaforoTabelaPreco>> GetListByIDConfiguradorGeralDePedidoGeralAsync(long IDConfiguradorGeralDePedido, int IsClasseDeProduto = 0, int IsProduto = 0)
        {
            return ConfiguradorGeralDePedidoSemaforoTabelaPrecoDAO.GetListByIDConfiguradorGeralDePedidoGeralAsync(IDConfiguradorGeralDePedido, IsClasseDeProduto, IsProduto);
        }
    }
}
