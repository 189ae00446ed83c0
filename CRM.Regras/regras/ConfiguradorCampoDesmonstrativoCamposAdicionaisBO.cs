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
    /// Rules over ConfiguradorCampoDesmonstrativoCamposAdicionais: the reads and writes the screens make, through ConfiguradorCampoDesmonstrativoCamposAdicionaisDAO.
    /// </summary>
    public partial class ConfiguradorCampoDesmonstrativoCamposAdicionaisBO
    {
        private readonly ConfiguradorCampoDesmonstrativoCamposAdicionaisDAO ConfiguradorCampoDesmonstrativoCamposAdicionaisDAO;

        public ConfiguradorCampoDesmonstrativoCamposAdicionaisBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorCampoDesmonstrativoCamposAdicionaisDAO = new ConfiguradorCampoDesmonstrativoCamposAdicionaisDAO(TransactionDB, Controller);
        }

        public List<ConfiguradorCampoDesmonstrativoCamposAdicionais> GetListByIDConfiguradorCampoDemonstrativo(long IDConfiguradorCampoDemonstrativo)
        {
            return ConfiguradorCampoDesmonstrativoCamposAdicionaisDAO.GetListByIDConfiguradorCampoDemonstrativo(IDConfiguradorCampoDemonstrativo);
        }
    }
}
