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
    /// Rules over ConfiguradorDeRecomendacao: the reads and writes the screens make, through ConfiguradorDeRecomendacaoDAO.
    /// </summary>
    public partial class ConfiguradorDeRecomendacaoBO
    {
        private readonly ConfiguradorDeRecomendacaoDAO ConfiguradorDeRecomendacaoDAO;

        public ConfiguradorDeRecomendacaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorDeRecomendacaoDAO = new ConfiguradorDeRecomendacaoDAO(TransactionDB, Controller);
        }

        public ConfiguradorDeRecomendacao GetByIDGrupoEmpresarial(long IDGrupoEmpresarial)
        {
            return ConfiguradorDeRecomendacaoDAO.GetByIDGrupoEmpresarial(IDGrupoEmpresarial);
        }
    }
}
