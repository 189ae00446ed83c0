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
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public ConfiguradorRTRBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorRTRDAO = new ConfiguradorRTRDAO(TransactionDB, Controller);
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        /// <summary>
        /// The configuration, with the addresses set for each crop and activity pair.
        /// </summary>
        public ConfiguradorSOLMERA GetFirst()
        {
            var configurador = ConfiguradorRTRDAO.GetFirst();
            if (configurador != null)
                configurador.ListAtividadeCulturaEmail = new ConfiguradorSOLMERAAtividadeCulturaEmailDAO(TransactionDB, Controller).GetListPorIDConfiguradorSOLMERA(configurador.IDConfiguradorSOLMERA);
            return configurador;
        }

        public string GetNomenclatura()
        {
            return ConfiguradorRTRDAO.GetNomenclatura();
        }
    }
}
