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
    /// Rules over ConfiguradorGestaoOportunidadesSituacao: the reads and writes the screens make, through ConfiguradorGestaoOportunidadesSituacaoDAO.
    /// </summary>
    public partial class ConfiguradorGestaoOportunidadesSituacaoBO
    {
        private readonly ConfiguradorGestaoOportunidadesSituacaoDAO ConfiguradorGestaoOportunidadesSituacaoDAO;

        public ConfiguradorGestaoOportunidadesSituacaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorGestaoOportunidadesSituacaoDAO = new ConfiguradorGestaoOportunidadesSituacaoDAO(TransactionDB, Controller);
        }

        public ConfiguradorGestaoOportunidadesSituacao GetConfiguradorGestaoOportunidadesSituacao()
        {
            return ConfiguradorGestaoOportunidadesSituacaoDAO.GetConfiguradorGestaoOportunidadesSituacao();
        }
    }
}
