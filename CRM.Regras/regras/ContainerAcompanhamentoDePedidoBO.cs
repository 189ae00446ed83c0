using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using Drarator.Commom;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The follow-up screens of a sales order: its items with their delivery situation (pending,
    /// partly or fully invoiced), its due instalments, the detailed deliveries of a product and
    /// their history, and the invoices of an item; through ContainerAcompanhamentoDePedidoDAO.
    /// </summary>
    public class ContainerAcompanhamentoDePedidoBO
    {
        private readonly ContainerAcompanhamentoDePedidoDAO ContainerAcompanhamentoDePedidoDAO;

        public ContainerAcompanhamentoDePedidoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ContainerAcompanhamentoDePedidoDAO = new ContainerAcompanhamentoDePedidoDAO(TransactionDB, Controller);
        }

        public Task<List<ContainerAcompanhamentoDePedidoItem>> GetDadosItensAsync(long IDPVPedido)
        {
            return ContainerAcompanhamentoDePedidoDAO.GetDadosItensAsync(IDPVPedido, TZ.TXT_PENDENTE(), "Parcialmente atendido", "Atendido");
        }

        public Task<List<ContainerAcompanhamentoDePedidoVencimentos>> GetDadosVencimentosAsync(long IDPVPedido)
        {
            return ContainerAcompanhamentoDePedidoDAO.GetDadosVencimentosAsync(IDPVPedido);
        }

        public Task<List<ContainerAcompanhamentoDePedidoItemEntregaDetalhada>> GetDadosEntregaDetalhadaAsync(long IDPVPedido, string CodigoNomeProduto)
        {
            return ContainerAcompanhamentoDePedidoDAO.GetDadosEntregaDetalhadaAsync(IDPVPedido, CodigoNomeProduto);
        }

        public Task<List<ContainerAcompanhamentoDePedidoItemEntregaDetalhadaHistorico>> GetDadosEntregaDetalhadaHistoricoAsync(long IDPVPedido, string CodigoNomeProduto)
        {
            return ContainerAcompanhamentoDePedidoDAO.GetDadosEntregaDetalhadaHistoricoAsync(IDPVPedido, CodigoNomeProduto);
        }

        public Task<List<ContainerAcompanhamentoDePedidoItemNotaFiscal>> GetDadosNotasFiscaisItensAsync(long IDPVPedidoItem)
        {
            return ContainerAcompanhamentoDePedidoDAO.GetDadosNotasFiscaisItensAsync(IDPVPedidoItem);
        }
    }
}
