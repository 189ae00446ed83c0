using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ConfiguradorCampoDemonstrativoNomenclatura: the reads and writes the screens make, through ConfiguradorCampoDemonstrativoNomenclaturaDAO.
    /// </summary>
    public partial class ConfiguradorCampoDemonstrativoNomenclaturaBO
    {
        private readonly ConfiguradorCampoDemonstrativoNomenclaturaDAO ConfiguradorCampoDemonstrativoNomenclaturaDAO;

        public ConfiguradorCampoDemonstrativoNomenclaturaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorCampoDemonstrativoNomenclaturaDAO = new ConfiguradorCampoDemonstrativoNomenclaturaDAO(TransactionDB, Controller);
        }

        public List<ConfiguradorCampoDemonstrativoNomenclatura> GetListPorConfigurador(long IDConfiguradorCampoDemonstrativo)
        {
            return ConfiguradorCampoDemonstrativoNomenclaturaDAO.GetListporConfigurador(IDConfiguradorCampoDemonstrativo);
        }
    }
}
