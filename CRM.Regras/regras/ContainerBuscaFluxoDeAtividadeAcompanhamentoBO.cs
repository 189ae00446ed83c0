using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.container;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ContainerBuscaFluxoDeAtividadeAcompanhamento: the reads and writes the screens make, through ContainerBuscaFluxoDeAtividadeAcompanhamentoDAO.
    /// </summary>
    public partial class ContainerBuscaFluxoDeAtividadeAcompanhamentoBO
    {
        private readonly ContainerBuscaFluxoDeAtividadeAcompanhamentoDAO ContainerBuscaFluxoDeAtividadeAcompanhamentoDAO;

        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public ContainerBuscaFluxoDeAtividadeAcompanhamentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            ContainerBuscaFluxoDeAtividadeAcompanhamentoDAO = new ContainerBuscaFluxoDeAtividadeAcompanhamentoDAO(TransactionDB, Controller);
        }

        public Task<List<ContainerBuscaFluxoDeAtividadeAcompanhamento>> GetListAsync(ContainerBuscaFluxoDeAtividadeAcompanhamentoParam Parametros, List<long> IDsUsuariosHierarquia)
        {
            return ContainerBuscaFluxoDeAtividadeAcompanhamentoDAO.GetListAsync(Parametros, IDsUsuariosHierarquia);
        }
    
        /// <summary>
        /// The follow-ups the context user sees: those registered by the user or by the users
        /// below the user in the hierarchy.
        /// </summary>
        public Task<List<ContainerBuscaFluxoDeAtividadeAcompanhamento>> GetListAsync(ContainerBuscaFluxoDeAtividadeAcompanhamentoParam Parametros)
        {
            var IDsUsuariosHierarquia = new BuscaUsuariosDaHierarquiaBO(TransactionDB, Controller)
                .BuscaTodosUsuariosAbaixoHierarquiaAndroid(Contexto.Instance.IDUsuario)
                .Select(u => u.IDUsuario).ToList();
            return ContainerBuscaFluxoDeAtividadeAcompanhamentoDAO.GetListAsync(Parametros, IDsUsuariosHierarquia);
        }
    }
}
