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
    /// Rules over ConfiguradorSOLMERAPecuaria: the reads and writes the screens make, through ConfiguradorSOLMERAPecuariaDAO.
    /// </summary>
    public partial class ConfiguradorSOLMERAPecuariaBO
    {
        private readonly ConfiguradorSOLMERAPecuariaDAO ConfiguradorSOLMERAPecuariaDAO;

        public ConfiguradorSOLMERAPecuariaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorSOLMERAPecuariaDAO = new ConfiguradorSOLMERAPecuariaDAO(TransactionDB, Controller);
        }

        public ConfiguradorSOLMERAPecuaria GetByIDGrupoEmpresarial(long IDGrupoEmpresarial)
        {
            return ConfiguradorSOLMERAPecuariaDAO.GetByIDGrupoEmpresarial(IDGrupoEmpresarial);
        }
    }
}
