using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The dairy herd settings in force (whether lactation groups are required), through
    /// ConfiguradorRebanhoDAO.
    /// </summary>
    public class ConfiguradorRebanhoBO
    {
        private readonly ConfiguradorRebanhoDAO ConfiguradorRebanhoDAO;

        public ConfiguradorRebanhoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorRebanhoDAO = new ConfiguradorRebanhoDAO(TransactionDB, Controller);
        }

        /// <summary>The settings of the user's context; null when none is registered.</summary>
        public ConfiguradorRebanho GetConfiguracaoPorContexto()
        {
            return ConfiguradorRebanhoDAO.GetFirst();
        }
    }
}
