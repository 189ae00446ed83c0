/*
 * Reads logbook entries from the REST service: all of them, one by id, or those of one safra. Each
 * method sends a GET on the shared Client from the base class and passes the status code to
 * VerifyStatus. When it is accepted, the body is deserialized with JsonConvert directly, not
 * through the base helpers. A rejected status gives null instead of an exception, and the body is
 * then never read.
 */
using CRM.Integracao.TorlaRen.Models;
using CRM.Integracao.TorlaRen.RestClients.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace CRM.Integracao.TorlaRen.RestClients
{
    public class DiarioDeBordoClient : BaseClient<DiarioDeBordo>, IDiarioDeBordoClient
    {
        public DiarioDeBordoClient(HttpClient client = null) : base(client)
        {
        }

        public async Task<List<DiarioDeBordo>> GetDiarioDeBordos()
        {
            var url = "api/diariodebordos/";
            // Relative URL resolved against the client's BaseAddress; network failures from
            // GetAsync still propagate as exceptions.
            var result = await Client.GetAsync(url);

            List<DiarioDeBordo> diarios;
            if (VerifyStatus(result.StatusCode))
                diarios = JsonConvert.DeserializeObject<List<DiarioDeBordo>>(await result.Content.ReadAsStringAsync());
            else
                diarios = null;

            return diarios;
        }

        public async Task<DiarioDeBordo> GetDiarioDeBordo(long Id)
        {
            var url = "api/diariodebordos/" + Id.ToString();

            var result = await Client.GetAsync(url);

            // Null here means a rejected status, not an empty result; an accepted empty list comes
            // back as an empty list.
            DiarioDeBordo diario;
            if (VerifyStatus(result.StatusCode))
                diario = JsonConvert.DeserializeObject<DiarioDeBordo>(await result.Content.ReadAsStringAsync());
            else
                diario = null;

            return diario;
        }

        public async Task<List<DiarioDeBordo>> GetDiariosDeBordoPorSafra(long IdSafra)
        {
            // A different resource path from the other two methods: entries are looked up under
            // diariosporsafra by the safra id.
            var url = "api/diariosporsafra/" + IdSafra.ToString();

            var result = await Client.GetAsync(url);

            List<DiarioDeBordo> diarios;
            if (VerifyStatus(result.StatusCode))
                diarios = JsonConvert.DeserializeObject<List<DiarioDeBordo>>(await result.Content.ReadAsStringAsync());
            else
                diarios = null;

            return diarios;
        }
    }
}
