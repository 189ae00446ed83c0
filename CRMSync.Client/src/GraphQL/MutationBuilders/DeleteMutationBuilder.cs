/*
 * Builds a delete mutation for one synchronization key, naming the field from T at compile time
 * rather than from an instance's runtime type.
 */
using System;
using CRM.Entidades.sincronizador;
using Serilog;

namespace CRMSync.Client.GraphQL.MutationBuilders
{
    public class DeleteMutationBuilder<T> where T : SyncEntity
    {
        public Guid SynchronizationKey { get; set; }

        public DeleteMutationBuilder(Guid id)
        {
            SynchronizationKey = id;
        }

        public string Build()
        {
            return $"mutation {{ result: delete{typeof(T).Name}(synchronizationkey:\"{SynchronizationKey}\") {{id,entityname,message,success}} }}";
        }

    }
}
