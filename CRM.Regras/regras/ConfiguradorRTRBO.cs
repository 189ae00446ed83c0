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
    /// Rules over ConfiguradorSOLMERA: the reads and writes the screens make, through ConfiguradorRTRDAO.
    /// </summary>
    public partial class ConfiguradorRTRBO
    {
        private readonly ConfiguradorRTRDAO ConfiguradorRTRDAO;

        public ConfiguradorRTRBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorRTRDAO = new ConfiguradorRTRDAO(TransactionDB, Controller);
        }

        public ConfiguradorSOLMERA GetFirst()
        {
            return ConfiguradorRTRDAO.GetFirst();
        }

        public string GetNomenclatura()
        {
            return ConfiguradorRTRDAO.GetNomenclatura();
        }
    }
}
