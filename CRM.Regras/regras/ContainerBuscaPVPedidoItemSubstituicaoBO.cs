using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ContainerBuscaPVPedidoItemSubstituicao: the reads and writes the screens make, through ContainerBuscaPVPedidoItemSubstituicaoDAO.
    /// </summary>
    public partial class ContainerBuscaPVPedidoItemSubstituicaoBO
    {
        private readonly ContainerBuscaPVPedidoItemSubstituicaoDAO ContainerBuscaPVPedidoItemSubstituicaoDAO;

        public ContainerBuscaPVPedidoItemSubstituicaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ContainerBuscaPVPedidoItemSubstituicaoDAO = new ContainerBuscaPVPedidoItemSubstituicaoDAO(TransactionDB, Controller);
        }

        public Task<List<ContainerBuscaPVPedidoItemSubstituicao>> GetListParaGridSubstituicaoItensAsync(ContainerBuscaPVPedidoItemSubstituicaoParam Parametros)
        {
            // the grid lists the orders the users registered; with none given, the logged-in user's
            if (Parametros.ListIDUsuarioCadastro == null || Parametros.ListIDUsuarioCadastro.Count == 0)
                Parametros.ListIDUsuarioCadastro = new List<long> { Contexto.Instance.IDUsuario };
            return ContainerBuscaPVPedidoItemSubstituicaoDAO.GetListParaGridSubstituicaoItensAsync(Parametros);
        }
    }
}
