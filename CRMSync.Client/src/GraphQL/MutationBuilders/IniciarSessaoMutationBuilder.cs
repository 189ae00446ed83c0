/*
 * Builds the iniciarSessao mutation. The database id, user id and sync type are written inline as
 * numbers, while the host details are serialized as a JSON-style object by JsonMutationUtils.
 */
using CRM.Entidades.sincronizador;
using CRMSync.Common.GraphQL;
using CRMSync.Common.Models;
using Serilog;

namespace CRMSync.Client.GraphQL.MutationBuilders
{
    public class IniciarSessaoMutationBuilder
    {
        private readonly long dbId;
        private readonly long idUsuario;
        private readonly HostInfo hostInfo;
        private readonly int tipoSincronizacao;

        public IniciarSessaoMutationBuilder(long dbId, long idUsuario, HostInfo hostInfo, int tipoSincronizacao)
        {
            this.dbId = dbId;
            this.idUsuario = idUsuario;
            this.hostInfo = hostInfo;
            this.tipoSincronizacao = tipoSincronizacao;
        }

        public string Build()
        {
            var jsonMutation = JsonMutationUtils.ToJsonMutation(hostInfo);

            // The selection asks for id, message and success; the result id is what callers can
            // read back from the started session.
            return $"mutation {{ result: iniciarSessao(dbid:{dbId},idusuario:{idUsuario}, hostinfo:{jsonMutation}, tiposincronizacao:{tipoSincronizacao}) {{id,message,success}} }}";
        }
    }
}
