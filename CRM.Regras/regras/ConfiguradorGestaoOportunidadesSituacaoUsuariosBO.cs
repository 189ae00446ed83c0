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
    /// Rules over ConfiguradorGestaoOportunidadesSituacaoUsuarios: the reads and writes the screens make, through ConfiguradorGestaoOportunidadesSituacaoUsuariosDAO.
    /// </summary>
    public partial class ConfiguradorGestaoOportunidadesSituacaoUsuariosBO
    {
        private readonly ConfiguradorGestaoOportunidadesSituacaoUsuariosDAO ConfiguradorGestaoOportunidadesSituacaoUsuariosDAO;

        public ConfiguradorGestaoOportunidadesSituacaoUsuariosBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorGestaoOportunidadesSituacaoUsuariosDAO = new ConfiguradorGestaoOportunidadesSituacaoUsuariosDAO(TransactionDB, Controller);
        }

        public ConfiguradorGestaoOportunidadesSituacaoUsuarios GetByIDUsuarioPermitido(long IDUsuarioPermitido)
        {
            return ConfiguradorGestaoOportunidadesSituacaoUsuariosDAO.GetByIDUsuarioPermitido(IDUsuarioPermitido);
        }
    }
}
