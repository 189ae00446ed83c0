/*
 * Reads safras from the REST service: all of them, one by id, those of one property, or a
 * summarized list. Every call follows the same steps: GET on the shared Client, check with
 * VerifyStatus, deserialize through the base class helpers typed to Safra, and return null on a
 * rejected status.
 */
using CRM.Integracao.TorlaRen.Models;
using CRM.Integracao.TorlaRen.RestClients.Interfaces;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace CRM.Integracao.TorlaRen.RestClients
{
    public class SafraClient : BaseClient<Safra>, ISafraClient
    {
        public SafraClient(HttpClient client = null) : base(client)
        {
        }

        public async Task<List<Safra>> GetSafraAll()
        {
            var url = "api/safras";

            var response = await Client.GetAsync(url);

            if (VerifyStatus(response.StatusCode))
                return DeserializeList(await response.Content.ReadAsStringAsync());
            else
                return null;
        }

        public async Task<Safra> GetSafraById(long id)
        {
            var url = "api/safras/" + id;

            var response = await Client.GetAsync(url);


            if (VerifyStatus(response.StatusCode))
                return Deserialize(await response.Content.ReadAsStringAsync());
            else
                return null;
        }

        public async Task<List<Safra>> GetSafraByPropriedade(long propriedadeId)
        {
            // Filters on the server by property id through the porPropriedade path; nothing is
            // filtered on the client side.
            var url = "api/safras/porPropriedade/" + propriedadeId;

            var response = await Client.GetAsync(url);

            if (VerifyStatus(response.StatusCode))
                return DeserializeList(await response.Content.ReadAsStringAsync());
            else
                return null;
        }

        public async Task<List<Safra>> GetSafraSummarized()
        {
            // This path alone in the class has a leading slash, so it resolves from the host root;
            // the result is still deserialized into full Safra objects.
            var url = "/api/safras/IdNome";

            var response = await Client.GetAsync(url);

            if (VerifyStatus(response.StatusCode))
                return DeserializeList(await response.Content.ReadAsStringAsync());
            else
                return null;
        }
    }
}
