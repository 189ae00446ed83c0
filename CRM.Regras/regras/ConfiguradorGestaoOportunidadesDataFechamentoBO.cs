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
    /// Rules over ConfiguradorGestaoOportunidadesDataFechamento: the reads and writes the screens make, through ConfiguradorGestaoOportunidadesDataFechamentoDAO.
    /// </summary>
    public partial class ConfiguradorGestaoOportunidadesDataFechamentoBO
    {
        private readonly ConfiguradorGestaoOportunidadesDataFechamentoDAO ConfiguradorGestaoOportunidadesDataFechamentoDAO;

        public ConfiguradorGestaoOportunidadesDataFechamentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorGestaoOportunidadesDataFechamentoDAO = new ConfiguradorGestaoOportunidadesDataFechamentoDAO(TransactionDB, Controller);
        }

        public Task<ConfiguradorGestaoOportunidadesDataFechamento> GetConfiguradorGestaoOportunidadesNomenclaturaEDataPorIDFunilEEtapaAsync(long IDFunil, long IDEtapa)
        {
            return ConfiguradorGestaoOportunidadesDataFechamentoDAO.GetConfiguradorGestaoOportunidadesNomenclaturaEDataPorIDFunilEEtapaAsync(IDFunil, IDEtapa);
        }

        public Task<ConfiguradorGestaoOportunidadesDataFechamento> GetConfigExisteNomenclaturaAsync()
        {
            return ConfiguradorGestaoOportunidadesDataFechamentoDAO.GetConfigExisteNomenclaturaAsync();
        }

        public Task<ConfiguradorGestaoOportunidadesDataFechamento> GetConfiguradorGestaoOportunidadesNomenclaturaEDataPorIDFunilAsync(long IDFunil)
        {
            return ConfiguradorGestaoOportunidadesDataFechamentoDAO.GetConfiguradorGestaoOportunidadesNomenclaturaEDataPorIDFunilAsync(IDFunil);
        }
    }
}
