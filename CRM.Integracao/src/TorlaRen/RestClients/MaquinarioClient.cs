/*
 * Reads machines from the REST service, one by id or all of them. Each call sends a GET, checks
 * the status with VerifyStatus and deserializes through the base class helpers typed to
 * Maquinario, returning null on a rejected status.
 */
using CRM.Integracao.TorlaRen.Models;
using CRM.Integracao.TorlaRen.RestClients.Interfaces;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace CRM.Integracao.TorlaRen.RestClients
{
    public class MaquinarioClient : BaseClient<Maquinario>, IMaquinarioClient
    {
        public MaquinarioClient(HttpClient client = null) : base(client)
        {
        }

        public async Task<Maquinario> GetMaquinarioById(long id)
        {
            // The leading slash makes this resolve from the host root, unlike the "api/..." paths
            // in some other clients.
            var url = "/api/maquinarios/" + id;

            var response = await Client.GetAsync(url);


            if (VerifyStatus(response.StatusCode))
                return Deserialize(await response.Content.ReadAsStringAsync());
            else
                return null;
        }

        public async Task<List<Maquinario>> GetMaquinariosAll()
        {
            var url = "/api/maquinarios";

            var response = await Client.GetAsync(url);

            if (VerifyStatus(response.StatusCode))
                return DeserializeList(await response.Content.ReadAsStringAsync());
            else
                return null;
        }
    }
}
