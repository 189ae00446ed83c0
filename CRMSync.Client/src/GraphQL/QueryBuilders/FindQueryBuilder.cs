/*
 * Builds a single-type GraphQL find query, aliased entity, for entity type T. It uses paging from
 * the given date, 500 records by default starting at offset 0, and fields from QueryFieldBuilder,
 * with dependents included unless WithDependents is turned off.
 */
using CRM.Entidades.sincronizador;
using CRMSync.Common.GraphQL;
using CRMSync.Common.Utils;
using System;

namespace CRMSync.Client.GraphQL.QueryBuilders
{
    public class FindQueryBuilder<T> where T : ISQLiteEntity
    {
        public DateTime From { get; set; } = DateTime.Now;
        public int Limit { get; set; } = 500;
        public int Offset { get; set; }
        public bool WithDependents { get; set; } = true;

        public FindQueryBuilder()
        {

        }

        public string Build()
        {
            // Fields + subfields
            string fields = new QueryFieldBuilder<T>(WithDependents).Build();

            // Conversão da data para iso 8601 no formato explicito do banco interna
            string stringFrom = DateUtils.ToIsoOffSetReadableWithMilis(this.From);

            // The query field name is find followed by the class name of T, so the server must
            // expose a matching field.
            return $@"query {{ entity:find{typeof(T).Name}(from: ""{stringFrom}"", limit: {Limit}, offset: {Offset}) {{ {fields} }} }}";
        }
    }
}
