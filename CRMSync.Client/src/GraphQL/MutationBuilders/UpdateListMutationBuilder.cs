/*
 * Builds a single mutation that updates many SyncEntity records. Each record becomes an aliased
 * updateTypeName field that carries its IdSync as the id argument and its serialized body as
 * entity.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CRM.Entidades.sincronizador;
using CRMSync.Common.GraphQL;
using CRMSync.Common.Utils;
using Serilog;

namespace CRMSync.Client.GraphQL.MutationBuilders
{
    public class UpdateListMutationBuilder
    {
        private readonly IEnumerable<SyncEntity> source;

        public UpdateListMutationBuilder(IEnumerable<SyncEntity> source)
        {
            this.source = source;
        }

        public string Build()
        {
            // A null or empty source throws ArgumentException, so an empty mutation is never
            // produced.
            if (source.IsNullOrEmpty())
            {
                throw new ArgumentException("Lista de registros a atualizar vazia ou nula");
            }

            var mutation = new StringBuilder();

            foreach(var item in source)
            {
                var jsonUpdate = JsonMutationUtils.ToJsonMutation(item);
                var resultFieldName = ResultBuilder.GetResultFieldName(item);

                // The alias comes from ResultBuilder and must be unique per record. The id
                // argument is IdSync, so a record with IdSync 42 of type Foo emits
                // updateFoo(id:42, ...).
                mutation.AppendLine($"{resultFieldName}: update{item.GetType().Name}(id:{item.IdSync}, entity:{jsonUpdate}) {{id,entityname,message,success}}");
            }

            return "mutation { " + mutation.ToString() + " }";
        }
    }
}
