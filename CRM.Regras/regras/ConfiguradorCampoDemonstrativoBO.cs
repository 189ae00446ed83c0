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
    /// Rules over ConfiguradorCampoDemonstrativo: the reads and writes the screens make, through ConfiguradorCampoDemonstrativoDAO.
    /// </summary>
    public partial class ConfiguradorCampoDemonstrativoBO
    {
        private readonly ConfiguradorCampoDemonstrativoDAO ConfiguradorCampoDemonstrativoDAO;

        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public ConfiguradorCampoDemonstrativoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorCampoDemonstrativoDAO = new ConfiguradorCampoDemonstrativoDAO(TransactionDB, Controller);
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        public ConfiguradorCampoDemonstrativo GetFirst()
        {
            return ConfiguradorCampoDemonstrativoDAO.GetFirst();
        }

        public Task<ConfiguradorCampoDemonstrativo> GetFirstAsync()
        {
            return ConfiguradorCampoDemonstrativoDAO.GetFirstAsync();
        }

        /// <summary>
        /// The configuration; with CarregaDependencias also its additional and editable fields.
        /// </summary>
        public ConfiguradorCampoDemonstrativo GetFirst(bool CarregaDependencias)
        {
            var configurador = GetFirst();
            if (configurador != null && CarregaDependencias)
            {
                configurador.ListConfiguradorCampoDemonstrativoCamposAdicionais = new ConfiguradorCampoDesmonstrativoCamposAdicionaisDAO(TransactionDB, Controller).GetListByIDConfiguradorCampoDemonstrativo(configurador.IDConfiguradorCampoDemonstrativo);
                configurador.ListConfiguradorCampoDemonstrativoCamposEditaveis = new ConfiguradorCampoDemonstrativoCamposEditaveisDAO(TransactionDB, Controller).GetListByIDConfiguradorCampoDemonstrativo(configurador.IDConfiguradorCampoDemonstrativo);
            }
            return configurador;
        }
    }
}
