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
    /// Rules over ConfiguradorCampoDemonstrativoCamposObrigatorios: the reads and writes the screens make, through ConfiguradorCampoDemonstrativoCamposObrigatoriosDAO.
    /// </summary>
    public partial class ConfiguradorCampoDemonstrativoCamposObrigatoriosBO
    {
        private readonly ConfiguradorCampoDemonstrativoCamposObrigatoriosDAO ConfiguradorCampoDemonstrativoCamposObrigatoriosDAO;

        public ConfiguradorCampoDemonstrativoCamposObrigatoriosBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorCampoDemonstrativoCamposObrigatoriosDAO = new ConfiguradorCampoDemonstrativoCamposObrigatoriosDAO(TransactionDB, Controller);
        }

        public Task<List<ConfiguradorCampoDemonstrativoCamposObrigatorios>> GetListByIDConfiguradorCampoDemonstrativoAsync(long IDConfiguradorCampoDemonstrativo)
        {
            return ConfiguradorCampoDemonstrativoCamposObrigatoriosDAO.GetListByIDConfiguradorCampoDemonstrativoAsync(IDConfiguradorCampoDemonstrativo);
        }
    }
}
