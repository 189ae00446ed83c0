/*
 * Declares asynchronous Pedido reads by id or as a full list, and a post that returns a Pedido.
 */
using CRM.Integracao.TorlaRen.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Integracao.TorlaRen.RestClients.Interfaces
{
    public interface IPedidoClient
    {
        Task<Pedido> GetPedidoById(long id);
        Task<List<Pedido>> GetPedidosAll();
        Task<Pedido> PostPedido(Pedido pedido);
    }
}
