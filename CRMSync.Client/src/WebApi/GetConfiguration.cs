using System;
using System.Threading.Tasks;
using CRM.Entidades.entidades;
using CRMSync.Client.GraphQL.ControlQueryBuilders;
using CRMSync.Common.Configuration;
using CRMSync.Common.Models;
using GraphQL.Common.Request;

namespace CRMSync.Client.WebApi
{
    /// <summary>
    /// Reads one setting (Configuracao) of the server by key.
    /// </summary>
    public class GetConfiguration
    {
        private readonly string url;
        private readonly TimeSpan timeout;
        private readonly HostInfo hostInfo;

        public GetConfiguration(string url, TimeSpan timeout, HostInfo hostInfo)
        {
            this.url = url;
            this.timeout = timeout;
            this.hostInfo = hostInfo;
        }

        public async Task<ConfigurationResponse> ExecutaConfiguration(string chave)
        {
            try
            {
                var client = HttpClientFactory.CreateGraphQLClient(url, timeout);
                var query = new ConfiguracaoByChaveQueryBuilder { Chave = chave }.Build();
                var response = await client.PostAsync(new GraphQLRequest { Query = query });

                if (response.Errors != null && response.Errors.Length > 0)
                    return new ConfigurationResponse { Success = false, Chave = chave, Message = response.Errors[0].Message };

                var configuracao = response.GetDataFieldAs<Configuracao>("configuracaobychave");
                if (configuracao == null)
                    return new ConfigurationResponse { Success = false, Chave = chave, Message = $"Configuração {chave} não encontrada." };

                return new ConfigurationResponse { Success = true, Chave = configuracao.Chave, Valor = configuracao.Valor };
            }
            catch (Exception ex)
            {
                return new ConfigurationResponse { Success = false, Chave = chave, Message = ex.GetBaseException().Message };
            }
        }
    }
}
