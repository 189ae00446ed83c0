using CRM.DAO;
using CRM.DAO.contexto;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ConfiguradorGeralDePedido: the reads and writes the screens make, through ConfiguradorGeralDePedidoDAO.
    /// </summary>
    public partial class ConfiguradorGeralDePedidoBO
    {
        private readonly ConfiguradorGeralDePedidoDAO ConfiguradorGeralDePedidoDAO;

        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public ConfiguradorGeralDePedidoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            ConfiguradorGeralDePedidoDAO = new ConfiguradorGeralDePedidoDAO(TransactionDB, Controller);
        }

        public ConfiguradorGeralDePedido GetByIDGrupoEmpresarial(long IDGrupoEmpresarial)
        {
            return ConfiguradorGeralDePedidoDAO.GetByIDGrupoEmpresarial(IDGrupoEmpresarial);
        }

        public Task<ConfiguradorGeralDePedido> GetByIDGrupoEmpresarialAsync(long IDGrupoEmpresarial)
        {
            return ConfiguradorGeralDePedidoDAO.GetByIDGrupoEmpresarialAsync(IDGrupoEmpresarial);
        }
    }
}
