using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.container;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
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

        public ContainerBuscaFluxoDeAtividadeAcompanhamentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ContainerBuscaFluxoDeAtividadeAcompanhamentoDAO = new ContainerBuscaFluxoDeAtividadeAcompanhamentoDAO(TransactionDB, Controller);
        }

        public Task<List<ContainerBuscaFluxoDeAtividadeAcompanhamento>> GetListAsync(ContainerBuscaFluxoDeAtividadeAcompanhamentoParam Parametros, List<long> IDsUsuariosHierarquia)
        {
            return ContainerBuscaFluxoDeAtividadeAcompanhamentoDAO.GetListAsync(Parametros, IDsUsuariosHierarquia);
        }
    }
}
