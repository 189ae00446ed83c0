/*
 * Builds an add mutation for one entity under the alias result. The name comes from the runtime
 * type, and unlike the list version it does not request the synchronization key or version.
 */
using CRM.Entidades.sincronizador;
using CRMSync.Common.GraphQL;
using Serilog;

namespace CRMSync.Client.GraphQL.MutationBuilders
{
    public class AddMutationBuilder<T> where T : SyncEntity
    {
        private readonly T source;

        public AddMutationBuilder(T source)
        {
            this.source = source;
        }

        public string Build()
        {
            var jsonMutation = JsonMutationUtils.ToJsonMutation(source);

            return "mutation { result: add" + source.GetType().Name + "(entity:" + jsonMutation + ") {id,entityname,message,success} }";
        }
    }
}
