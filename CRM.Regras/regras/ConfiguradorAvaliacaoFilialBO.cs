using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ConfiguradorAvaliacaoFilial: the reads and writes the screens make, through ConfiguradorAvaliacaoFilialDAO.
    /// </summary>
    public partial class ConfiguradorAvaliacaoFilialBO
    {
        private readonly ConfiguradorAvaliacaoFilialDAO ConfiguradorAvaliacaoFilialDAO;

        public ConfiguradorAvaliacaoFilialBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            ConfiguradorAvaliacaoFilialDAO = new ConfiguradorAvaliacaoFilialDAO(TransactionDB, Controller, LimitResultados);
        }

        public Task<List<ConfiguradorAvaliacaoFilial>> GetListConfiguradorAvaliacaoFilialAsync(long IDConfiguradorAvaliacao, long IDTipoAvaliacao)
        {
            return ConfiguradorAvaliacaoFilialDAO.GetListConfiguradorAvaliacaoFilialAsync(IDConfiguradorAvaliacao, IDTipoAvaliacao);
        }
    }
}
