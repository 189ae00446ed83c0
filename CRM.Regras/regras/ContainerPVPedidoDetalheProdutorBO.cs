using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The producer's details shown from an order: delivered production, inputs bought, credit,
    /// receivables, purchases and orders.
    /// </summary>
    public class ContainerPVPedidoDetalheProdutorBO
    {
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public ContainerPVPedidoDetalheProdutorBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        public async Task<ContainerPVPedidoDetalheProdutor> GetAsync(long IDParceiro)
        {
            return new ContainerPVPedidoDetalheProdutor
            {
                listProducaoEntregue = await new ContainerPVPedidoDetalheProdutorProducaoEntregueDAO(TransactionDB, Controller).GetListPorParceiroAsync(IDParceiro),
                listInsumoAdquirido = await new ContainerPVPedidoDetalheProdutorInsumoAdquiridoDAO(TransactionDB, Controller).GetListPorParceiroAsync(IDParceiro),
                listCreditos = await new ContainerPVPedidoDetalheProdutorCreditosDAO(TransactionDB, Controller).GetListPorParceiroAsync(IDParceiro),
                listTitulos = await new ContainerPVPedidoDetalheProdutorTitulosDAO(TransactionDB, Controller).GetListPorParceiroAsync(IDParceiro),
                listCompras = await new ContainerPVPedidoDetalheProdutorComprasDAO(TransactionDB, Controller).GetListPorParceiroAsync(IDParceiro),
                listPedidos = await new ContainerPVPedidoDetalheProdutorPedidosDAO(TransactionDB, Controller).GetListPorParceiroAsync(IDParceiro)
            };
        }
    }
}
