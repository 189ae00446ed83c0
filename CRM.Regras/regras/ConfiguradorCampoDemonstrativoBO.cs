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
    /// Rules over ConfiguradorCampoDemonstrativo: the reads and writes the screens make, through ConfiguradorCampoDemonstrativoDAO.
    /// </summary>
    public partial class ConfiguradorCampoDemonstrativoBO
    {
        private readonly ConfiguradorCampoDemonstrativoDAO ConfiguradorCampoDemonstrativoDAO;

        public ConfiguradorCampoDemonstrativoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorCampoDemonstrativoDAO = new ConfiguradorCampoDemonstrativoDAO(TransactionDB, Controller);
        }

        public ConfiguradorCampoDemonstrativo GetFirst()
        {
            return ConfiguradorCampoDemonstrativoDAO.GetFirst();
        }

        public Task<ConfiguradorCampoDemonstrativo> GetFirstAsync()
        {
            return ConfiguradorCampoDemonstrativoDAO.GetFirstAsync();
        }
    }
}
