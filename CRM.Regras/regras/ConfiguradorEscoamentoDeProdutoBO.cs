using CRM.DAO;
using CRM.DAO.contexto;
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
    /// Rules over ConfiguradorEscoamentoDeProduto: the reads and writes the screens make, through ConfiguradorEscoamentoDeProdutoDAO.
    /// </summary>
    public partial class ConfiguradorEscoamentoDeProdutoBO
    {
        private readonly ConfiguradorEscoamentoDeProdutoDAO ConfiguradorEscoamentoDeProdutoDAO;

        public ConfiguradorEscoamentoDeProdutoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorEscoamentoDeProdutoDAO = new ConfiguradorEscoamentoDeProdutoDAO(TransactionDB, Controller);
        }

        public ConfiguradorEscoamentoDeProduto GetFirst()
        {
            return ConfiguradorEscoamentoDeProdutoDAO.GetFirst();
        }
    }
}
