using System;
using System.Threading.Tasks;
using CRMSync.Common.Models;
using CRMSync.Common.User;
using GraphQL.Common.Request;

namespace CRMSync.Client.WebApi
{
    /// <summary>
    /// Reads what the server holds for a user and database: whether the device must send its
    /// database and whether the data must be checked.
    /// </summary>
    public class GetConfigurationUser
    {
        private readonly string url;
        private readonly TimeSpan timeout;
        private readonly HostInfo hostInfo;

        public GetConfigurationUser(string url, TimeSpan timeout, HostInfo hostInfo)
        {
            this.url = url;
            this.timeout = timeout;
            this.hostInfo = hostInfo;
        }

        public async Task<UserResponse> ExecutaConfigurationUser(long idusuario, long dbid)
        {
            try
            {
                var client = HttpClientFactory.CreateGraphQLClient(url, timeout);
                var query = $"query {{ result: configuracaoUsuario(idusuario: {idusuario}, dbid: {dbid}) {{ success message enviarbasedados validarbasedados }} }}";
                var response = await client.PostAsync(new GraphQLRequest { Query = query });

                if (response.Errors != null && response.Errors.Length > 0)
                    return new UserResponse { Success = false, Message = response.Errors[0].Message };

                return response.GetDataFieldAs<UserResponse>("result") ?? new UserResponse { Success = false };
            }
            catch (Exception ex)
            {
                return new UserResponse { Success = false, Message = ex.GetBaseException().Message };
            }
        }
    }
}
