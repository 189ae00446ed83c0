/*
 * Reads rural properties from the REST service, one by id or all of them. Each call sends a GET,
 * checks the status with VerifyStatus and deserializes through the base class helpers typed to
 * Propriedade, returning null when the status is rejected.
 */
using CRM.Integracao.TorlaRen.Models;
using CRM.Integracao.TorlaRen.RestClients.Interfaces;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace CRM.Integracao.TorlaRen.RestClients
{
    public class PropriedadeClient : BaseClient<Propriedade>, IPropriedadeClient
    {
        public PropriedadeClient(HttpClient client = null) : base(client)
        {
        }

        public async Task<Propriedade> GetPropriedadeById(long id)
        {
            // No leading slash, so this path is appended under BaseAddress rather than resolved
            // from the host root.
            var url = "api/propriedades/" + id;

            var response = await Client.GetAsync(url);


            if (VerifyStatus(response.StatusCode))
                return Deserialize(await response.Content.ReadAsStringAsync());
            else
                return null;
        }

        public async Task<List<Propriedade>> GetPropriedadeAll()
        {
            var url = "api/propriedades";

            var response = await Client.GetAsync(url);

            if (VerifyStatus(response.StatusCode))
                return DeserializeList(await response.Content.ReadAsStringAsync());
            else
                return null;
        }
    }
}
