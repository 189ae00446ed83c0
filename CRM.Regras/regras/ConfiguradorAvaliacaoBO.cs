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
    /// Rules over ConfiguradorAvaliacao: the reads and writes the screens make, through ConfiguradorAvaliacaoDAO.
    /// </summary>
    public partial class ConfiguradorAvaliacaoBO
    {
        private readonly ConfiguradorAvaliacaoDAO ConfiguradorAvaliacaoDAO;

        public ConfiguradorAvaliacaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorAvaliacaoDAO = new ConfiguradorAvaliacaoDAO(TransactionDB, Controller);
        }

        public Task<ConfiguradorAvaliacao> GetAsync(long IDConfiguradorAvaliacao)
        {
            return ConfiguradorAvaliacaoDAO.GetAsync(IDConfiguradorAvaliacao);
        }

        public Task<ConfiguradorAvaliacao> GetAsync(long ID, Expression<Func<ConfiguradorAvaliacao, object>>[] CamposConsulta = null, Expression<Func<ConfiguradorAvaliacao, object>> CondicaoConsulta = null)
        {
            return ConfiguradorAvaliacaoDAO.GetGenericAsync(ID, CamposConsulta, CondicaoConsulta);
        }
    
        /// <summary>
        /// The configurator; the bool form the screens use (its technical items are read by
        /// their own DAO where needed).
        /// </summary>
        public Task<ConfiguradorAvaliacao> GetAsync(long IDConfiguradorAvaliacao, bool CarregaDependencias)
        {
            return ConfiguradorAvaliacaoDAO.GetAsync(IDConfiguradorAvaliacao);
        }
    }
}
