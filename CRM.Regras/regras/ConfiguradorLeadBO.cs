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
    /// Rules over ConfiguradorLead: the reads and writes the screens make, through ConfiguradorLeadDAO.
    /// </summary>
    public partial class ConfiguradorLeadBO
    {
        private readonly ConfiguradorLeadDAO ConfiguradorLeadDAO;

        public ConfiguradorLeadBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorLeadDAO = new ConfiguradorLeadDAO(TransactionDB, Controller);
        }

        public ConfiguradorLead GetByIDGrupoEmpresarial(long IDGrupoEmpresarial)
        {
            return ConfiguradorLeadDAO.GetByIDGrupoEmpresarial(IDGrupoEmpresarial);
        }

        /// <summary>
        /// The lead configurator of the business group the user is working in.
        /// </summary>
        public Task<ConfiguradorLead> GetByIDGrupoEmpresarialAsync()
        {
            long IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
            return Task.Run(() => ComInformacoesAdicionais(ConfiguradorLeadDAO.GetByIDGrupoEmpresarial(IDGrupoEmpresarial)));
        }

        /// <summary>
        /// The lead configurator of the business group the user is working in.
        /// </summary>
        public ConfiguradorLead GetByIDGrupoEmpresarial()
        {
            return ConfiguradorLeadDAO.GetByIDGrupoEmpresarial(Contexto.Instance.IDGrupoEmpresarial);
        }

        /// <summary>The configurator with its extra fields (ListaInformacoesAdicionais) filled.</summary>
        private ConfiguradorLead ComInformacoesAdicionais(ConfiguradorLead configurador)
        {
            if (configurador != null)
                configurador.ListaInformacoesAdicionais = new ConfiguradorLeadAdicionaisDAO(ConfiguradorLeadDAO.TransactionDB).GetListByIDConfiguradorLead(configurador.IDConfiguradorLead);
            return configurador;
        }
    }
}
