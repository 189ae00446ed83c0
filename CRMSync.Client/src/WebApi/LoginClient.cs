using System;
using System.Threading.Tasks;
using CRMSync.Common.Authentication;
using CRMSync.Common.GraphQL;
using CRMSync.Common.Models;
using GraphQL.Common.Request;
using Newtonsoft.Json;

namespace CRMSync.Client.WebApi
{
    /// <summary>
    /// Logs a user into the sync server; the answer carries the access token of the sync calls.
    /// </summary>
    public class LoginClient
    {
        private readonly string url;
        private readonly TimeSpan timeout;

        public LoginClient(string url, TimeSpan timeout)
        {
            this.url = url;
            this.timeout = timeout;
        }

        public async Task<LoginResponse> ExecutaLogin(string userName, string password, HostInfo hostInfo)
        {
            var hostInfoJson = hostInfo == null ? "null" : JsonMutationUtils.ToJsonMutation(hostInfo);
            var query = $"mutation {{ result: login(login: {JsonConvert.ToString(userName ?? string.Empty)}, senha: {JsonConvert.ToString(password ?? string.Empty)}, hostinfo: {hostInfoJson}) {{ success message accesstoken mudarsenhalogin }} }}";

            try
            {
                var client = HttpClientFactory.CreateGraphQLClient(url, timeout);
                var response = await client.PostAsync(new GraphQLRequest { Query = query });

                if (response.Errors != null && response.Errors.Length > 0)
                    return new LoginResponse { Success = false, Message = response.Errors[0].Message };

                return response.GetDataFieldAs<LoginResponse>("result")
                    ?? new LoginResponse { Success = false, Message = "Resposta de login vazia." };
            }
            catch (Exception ex)
            {
                return new LoginResponse { Success = false, Message = ex.GetBaseException().Message };
            }
        }
    }
}
