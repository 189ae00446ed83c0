/*
 * Reads and creates orders on the REST service. The GETs and the POST share one pattern: send the
 * request on the shared Client, check the status with VerifyStatus, then deserialize through the
 * base class helpers typed to Pedido. A rejected status returns null.
 */
using CRM.Integracao.TorlaRen.Models;
using CRM.Integracao.TorlaRen.RestClients.Interfaces;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace CRM.Integracao.TorlaRen.RestClients
{
    public class PedidoClient : BaseClient<Pedido>, IPedidoClient
    {
        public PedidoClient(HttpClient client = null) : base(client)
        {
        }

        public async Task<Pedido> GetPedidoById(long id)
        {
            var url = "/api/pedidos/" + id;

            var response = await Client.GetAsync(url);


            if (VerifyStatus(response.StatusCode))
                return Deserialize(await response.Content.ReadAsStringAsync());
            else
                return null;
        }

        public async Task<List<Pedido>> GetPedidosAll()
        {
            var url = "/api/pedidos";

            var response = await Client.GetAsync(url);

            if (VerifyStatus(response.StatusCode))
                return DeserializeList(await response.Content.ReadAsStringAsync());
            else
                return null;
        }



        public async Task<Pedido> PostPedido(Pedido pedido)
        {
            var url = "/api/pedidos";
            // GetContent from the base class turns the order into the request body.
            var content = GetContent(pedido);
            

            var response = await Client.PostAsync(url, content);

            // On success the returned Pedido is built from the response body, so a caller needing
            // server-set fields should use it rather than the argument.
            if (VerifyStatus(response.StatusCode))
                return Deserialize(await response.Content.ReadAsStringAsync());
            else
                return null;
        }
    }
}
