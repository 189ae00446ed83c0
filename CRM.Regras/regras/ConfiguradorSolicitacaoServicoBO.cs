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
    /// Rules over ConfiguradorSolicitacaoServico: the reads and writes the screens make, through ConfiguradorSolicitacaoServicoDAO.
    /// </summary>
    public partial class ConfiguradorSolicitacaoServicoBO
    {
        private readonly ConfiguradorSolicitacaoServicoDAO ConfiguradorSolicitacaoServicoDAO;

        public ConfiguradorSolicitacaoServicoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorSolicitacaoServicoDAO = new ConfiguradorSolicitacaoServicoDAO(TransactionDB, Controller);
        }

        public ConfiguradorSolicitacaoServico GetConfiguradorByGrupoEmpresarial()
        {
            return ConfiguradorSolicitacaoServicoDAO.GetConfiguradorByGrupoEmpresarial();
        }
    }
}
