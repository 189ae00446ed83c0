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
    /// Rules over ConfiguradorPlanoDeInsumos: the reads and writes the screens make, through ConfiguradorPlanoDeInsumosDAO.
    /// </summary>
    public partial class ConfiguradorPlanoDeInsumosBO
    {
        private readonly ConfiguradorPlanoDeInsumosDAO ConfiguradorPlanoDeInsumosDAO;

        public ConfiguradorPlanoDeInsumosBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorPlanoDeInsumosDAO = new ConfiguradorPlanoDeInsumosDAO(TransactionDB, Controller);
        }

        public ConfiguradorPlanoDeInsumos GetFirst()
        {
            return ConfiguradorPlanoDeInsumosDAO.GetFirst();
        }
    }
}
