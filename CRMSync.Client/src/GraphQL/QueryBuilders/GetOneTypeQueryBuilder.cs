/*
 * Runtime-typed form of GetOneQueryBuilder: Type and Id are set through properties. Build names
 * the query get plus Type.Name and wraps the generated field selection in braces.
 */
using System;
using CRM.Entidades.sincronizador;
using CRMSync.Common.GraphQL;
using CRMSync.Common.Utils;
using Serilog;

namespace CRMSync.Client.GraphQL.QueryBuilders
{
    public class GetOneTypeQueryBuilder
    {
        public long Id { get; set; }

        public Type Type { get; set; }

        public GetOneTypeQueryBuilder()
        {

        }

        public string Build()
        {
            string fieldSelector = new QueryFieldBuilder(Type, false).Build();

            return $"query {{ entity: get{Type.Name}(id:{Id}) {{ {fieldSelector } }} }}";
        }
    }

}
