/*
 * Builds an update mutation for one entity under the alias result. It uses the runtime type name
 * and passes IdSync as the id argument together with the serialized entity.
 */
using CRM.Entidades.sincronizador;
using CRMSync.Common.GraphQL;
using Serilog;

namespace CRMSync.Client.GraphQL.MutationBuilders
{
    public class UpdateMutationBuilder<T> where T : SyncEntity
    {
        private readonly T source;

        public UpdateMutationBuilder(T source)
        {
            this.source = source;
        }

        public string Build()
        {
            var jsonMutation = JsonMutationUtils.ToJsonMutation(source);

            return $"mutation {{ result: update{source.GetType().Name}(id:{source.IdSync}, entity:{jsonMutation}) {{id,entityname,message,success}} }}";
        }
    }
}
