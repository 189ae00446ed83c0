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
    /// Rules over ConfiguradorGestaoOportunidadesDataPrevisaoFechamento: the reads and writes the screens make, through ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoDAO.
    /// </summary>
    public partial class ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoBO
    {
        private readonly ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoDAO ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoDAO;

        public ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoDAO = new ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoDAO(TransactionDB, Controller);
        }

        public ConfiguradorGestaoOportunidadesDataPrevisaoFechamento GetConfiguradorGestaoOportunidadesNomenclaturaEDataPrevisaoPorIDFunilEEtapa(long IDFunil, long IDEtapa)
        {
            return ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoDAO.GetConfiguradorGestaoOportunidadesNomenclaturaEDataPrevisaoPorIDFunilEEtapa(IDFunil, IDEtapa);
        }

        public Task<ConfiguradorGestaoOportunidadesDataPrevisaoFechamento> GetConfiguradorGestaoOportunidadesNomenclaturaEDataPrevisaoPorIDFunilEEtapaAsync(long IDFunil, long IDEtapa)
        {
            return ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoDAO.GetConfiguradorGestaoOportunidadesNomenclaturaEDataPrevisaoPorIDFunilEEtapaAsync(IDFunil, IDEtapa);
        }

        public Task<ConfiguradorGestaoOportunidadesDataPrevisaoFechamento> GetConfiguradorGestaoOportunidadesNomenclaturaEDataPrevisaoPorIDFunilAsync(long IDFunil)
        {
            return ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoDAO.GetConfiguradorGestaoOportunidadesNomenclaturaEDataPrevisaoPorIDFunilAsync(IDFunil);
        }

        public ConfiguradorGestaoOportunidadesDataPrevisaoFechamento GetConfigExisteNomenclaturaFaturamento()
        {
            return ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoDAO.GetConfigExisteNomenclaturaFaturamento();
        }

        public Task<ConfiguradorGestaoOportunidadesDataPrevisaoFechamento> GetConfigExisteNomenclaturaFaturamentoAsync()
        {
            return ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoDAO.GetConfigExisteNomenclaturaFaturamentoAsync();
        }
    }
}
