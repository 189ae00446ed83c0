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
    /// Rules over ConfiguradorClasseDeServico: the reads and writes the screens make, through ConfiguradorClasseDeServicoDAO.
    /// </summary>
    public partial class ConfiguradorClasseDeServicoBO
    {
        private readonly ConfiguradorClasseDeServicoDAO ConfiguradorClasseDeServicoDAO;

        public ConfiguradorClasseDeServicoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorClasseDeServicoDAO = new ConfiguradorClasseDeServicoDAO(TransactionDB, Controller);
        }

        public ConfiguradorClasseDeServico GetByIDGrupoEmpresarial(long IDGrupoEmpresarial)
        {
            return ConfiguradorClasseDeServicoDAO.GetByIDGrupoEmpresarial(IDGrupoEmpresarial);
        }
    }
}
