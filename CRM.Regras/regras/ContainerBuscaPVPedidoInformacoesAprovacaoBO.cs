using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ContainerBuscaPVPedidoInformacoesAprovacao: the reads and writes the screens make, through ContainerBuscaPVPedidoInformacoesAprovacaoDAO.
    /// </summary>
    public partial class ContainerBuscaPVPedidoInformacoesAprovacaoBO
    {
        private readonly ContainerBuscaPVPedidoInformacoesAprovacaoDAO ContainerBuscaPVPedidoInformacoesAprovacaoDAO;

        public ContainerBuscaPVPedidoInformacoesAprovacaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            ContainerBuscaPVPedidoInformacoesAprovacaoDAO = new ContainerBuscaPVPedidoInformacoesAprovacaoDAO(TransactionDB, Controller, LimitResultados);
        }

        public List<ContainerBuscaPVPedidoInformacoesAprovacao> CarregaDadosInformacaoAprovacao(long IDPVPedido, long? IDFilial = null)
        {
            return ContainerBuscaPVPedidoInformacoesAprovacaoDAO.CarregaDadosInformacaoAprovacao(IDPVPedido, IDFilial);
        }
    }
}
