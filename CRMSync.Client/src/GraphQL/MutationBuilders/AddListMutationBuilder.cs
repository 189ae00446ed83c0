/*
 * Builds a single mutation that adds many SyncEntity records in one request. Each record becomes
 * its own aliased addTypeName field, serialized by JsonMutationUtils, and requests the id, entity
 * name, message, success, synchronization key and version.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CRM.Entidades.sincronizador;
using CRMSync.Common.GraphQL;
using CRMSync.Common.Utils;
using Serilog;

namespace CRMSync.Client.GraphQL.MutationBuilders
{
    public class AddListMutationBuilder
    {
        private readonly IEnumerable<SyncEntity> source;

        public AddListMutationBuilder(IEnumerable<SyncEntity> source)
        {
            this.source = source;
        }

        public string Build()
        {
            // A null or empty source throws ArgumentException before any text is built.
            if (source.IsNullOrEmpty())
            {
                throw new ArgumentException("Lista de registros a adicionar vazia ou nula");
            }

            var mutation = new StringBuilder();

            foreach(var target in source)
            {
                var jsonUpdate = JsonMutationUtils.ToJsonMutation(target);
                // Aliases come from ResultBuilder and must differ per record, because GraphQL
                // rejects one alias used with different arguments. The mutation name uses the
                // runtime type, so a record of type Foo calls addFoo.
                var resultFieldName = ResultBuilder.GetResultFieldName(target);

                mutation.AppendLine($@"{resultFieldName}: add{target.GetType().Name}(entity:{jsonUpdate}) {{id,entityname,message,success,synchronizationkey,version}}");
            }

            return "mutation { " + mutation.ToString() + " }";
        }
    }
}
