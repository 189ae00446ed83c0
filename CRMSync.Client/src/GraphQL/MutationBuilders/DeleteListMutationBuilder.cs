/*
 * Builds one mutation that deletes many records by synchronization key. Each record's table name
 * is resolved to a type in CRM.Entidades, and the resolved type name supplies the deleteTypeName
 * field.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CRM.Entidades.entidades;
using CRMSync.Common.Reflections;
using CRMSync.Common.Utils;
using Serilog;

namespace CRMSync.Client.GraphQL.MutationBuilders
{
    public class DeleteListMutationBuilder
    {
        public IEnumerable<DeletedRecord> Records { get; set; }

        public DeleteListMutationBuilder(IEnumerable<DeletedRecord> records)
        {
            Records = records;
        }

        public string Build()
        {
            // A null or empty list throws ArgumentException; a list whose names all fail to
            // resolve instead yields "mutation {  }".
            if (Records.IsNullOrEmpty())
            {
                throw new ArgumentException("Lista de registros a deletar vazia ou nula");
            }

            var mutation = new StringBuilder();

            foreach (var entry in Records)
            {

                // Records whose table name yields no type are skipped without error.
                var type = TypeUtils.CreateType("CRM.Entidades", entry.TableName);

                if (type == null)
                {
                    continue;
                }

                // GraphQL names allow only letters, digits and underscores and cannot start with a
                // digit. The hyphens are therefore replaced, and the "result_" prefix is added, so
                // a key like ab-12 becomes result_ab_12.
                var resultFieldName = entry.SynchronizationKey.ToString().Replace("-", "_");

                mutation.AppendLine($@"result_{resultFieldName}: delete{type.Name}(synchronizationkey:""{entry.SynchronizationKey}"") {{id,entityname,message,success}}");
            }

            return "mutation { " + mutation.ToString() + " }";
        }
    }

}
