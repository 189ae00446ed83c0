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
    /// Rules over ConfiguradorGestaoOportunidadesVendaDiretaFabrica: the reads and writes the screens make, through ConfiguradorGestaoOportunidadesVendaDiretaFabricaDAO.
    /// </summary>
    public partial class ConfiguradorGestaoOportunidadesVendaDiretaFabricaBO
    {
        private readonly ConfiguradorGestaoOportunidadesVendaDiretaFabricaDAO ConfiguradorGestaoOportunidadesVendaDiretaFabricaDAO;

        public ConfiguradorGestaoOportunidadesVendaDiretaFabricaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorGestaoOportunidadesVendaDiretaFabricaDAO = new ConfiguradorGestaoOportunidadesVendaDiretaFabricaDAO(TransactionDB, Controller);
        }

        public Task<ConfiguradorGestaoOportunidadesVendaDiretaFabrica> GetConfiguradorGestaoOportunidadesNomenclaturaVendaDiretaFabricaPorIDFunilEEtapaAsync(long IDFunil, long IDEtapa)
        {
            return ConfiguradorGestaoOportunidadesVendaDiretaFabricaDAO.GetConfiguradorGestaoOportunidadesNomenclaturaVendaDiretaFabricaPorIDFunilEEtapaAsync(IDFunil, IDEtapa);
        }

        public Task<ConfiguradorGestaoOportunidadesVendaDiretaFabrica> GetConfiguradorGestaoOportunidadesNomenclaturaVendaDiretaFabricaPorIDFunilAsync(long IDFunil)
        {
            return ConfiguradorGestaoOportunidadesVendaDiretaFabricaDAO.GetConfiguradorGestaoOportunidadesNomenclaturaVendaDiretaFabricaPorIDFunilAsync(IDFunil);
        }

        public Task<ConfiguradorGestaoOportunidadesVendaDiretaFabrica> GetConfigExisteNomenclaturaVendaDiretaFabricaAsync()
        {
            return ConfiguradorGestaoOportunidadesVendaDiretaFabricaDAO.GetConfigExisteNomenclaturaVendaDiretaFabricaAsync();
        }
    }
}
