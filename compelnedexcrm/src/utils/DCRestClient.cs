using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace com.pelnedex.crm.utils
{
    /// <summary>
    /// The app's JSON web service calls: the user's login and encoded password go as basic
    /// authentication.
    /// </summary>
    public static class DCRestClient
    {
        private static HttpClient Cliente(string usuario, string senha)
        {
            var cliente = new HttpClient();
            cliente.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic",
                Convert.ToBase64String(Encoding.UTF8.GetBytes($"{usuario}:{senha}")));
            return cliente;
        }

        /// <summary>Reads the JSON the url answers as a T.</summary>
        public static async Task<T> GetData<T>(string url, string usuario, string senha)
        {
            using (var cliente = Cliente(usuario, senha))
            {
                var resposta = await cliente.GetAsync(url);
                resposta.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<T>(await resposta.Content.ReadAsStringAsync());
            }
        }

        /// <summary>Posts the object as JSON to the url; true when the service accepted it.</summary>
        public static async Task<bool> SendData<T>(string url, string usuario, string senha, T dados)
        {
            using (var cliente = Cliente(usuario, senha))
            {
                var conteudo = new StringContent(JsonConvert.SerializeObject(dados), Encoding.UTF8, "application/json");
                var resposta = await cliente.PostAsync(url, conteudo);
                return resposta.IsSuccessStatusCode;
            }
        }
    }
}
