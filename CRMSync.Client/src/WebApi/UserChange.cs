using System;
using System.Threading.Tasks;
using CRMSync.Common.GraphQL;
using CRMSync.Common.Models;
using CRMSync.Common.User;
using GraphQL.Common.Request;

namespace CRMSync.Client.WebApi
{
    /// <summary>
    /// Tells the server to clear a user's flags (change password at login, send the database).
    /// </summary>
    public class UserChange
    {
        private readonly string url;
        private readonly TimeSpan timeout;
        private readonly HostInfo hostInfo;

        public UserChange(string url, TimeSpan timeout, HostInfo hostInfo)
        {
            this.url = url;
            this.timeout = timeout;
            this.hostInfo = hostInfo;
        }

        public async Task<UserResponse> ExecutaUserChange(UserRequest request)
        {
            try
            {
                var client = HttpClientFactory.CreateGraphQLClient(url, timeout);
                var query = $"mutation {{ result: alterarUsuario(usuario: {JsonMutationUtils.ToJsonMutation(request)}) {{ success message }} }}";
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
