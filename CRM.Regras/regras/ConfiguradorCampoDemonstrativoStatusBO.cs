using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ConfiguradorCampoDemonstrativoStatus: the reads and writes the screens make, through ConfiguradorCampoDemonstrativoStatusDAO.
    /// </summary>
    public partial class ConfiguradorCampoDemonstrativoStatusBO
    {
        private readonly ConfiguradorCampoDemonstrativoStatusDAO ConfiguradorCampoDemonstrativoStatusDAO;

        public ConfiguradorCampoDemonstrativoStatusBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorCampoDemonstrativoStatusDAO = new ConfiguradorCampoDemonstrativoStatusDAO(TransactionDB, Controller);
        }

        public Task<ConfiguradorCampoDemonstrativoStatus> GetListPorStatusAsync(CampoDemonstrativoStatus Status)
        {
            return ConfiguradorCampoDemonstrativoStatusDAO.GetListPorStatusAsync(Status);
        }
    }
}
