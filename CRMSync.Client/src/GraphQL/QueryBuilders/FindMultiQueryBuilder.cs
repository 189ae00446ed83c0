/*
 * Builds one GraphQL query that fetches several entity types at once. Each type gets its own find
 * call, aliased entity_ plus the type name, and every call shares the same date, limit, offset and
 * field selection rule. With one type named Pedido and the defaults, the body holds entity_Pedido
 * : findPedido(from: "...", limit: 500, offset: 0) { fields }.
 */
using CRMSync.Common.GraphQL;
using CRMSync.Common.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CRMSync.Client.GraphQL.QueryBuilders
{
    public class FindMultiQueryBuilder
    {
        /// <summary>
        /// Set when the builder is created, so unless it is overridden the query only asks from
        /// that moment.
        /// </summary>
        public DateTime From { get; set; } = DateTime.Now;
        public int Limit { get; set; } = 500;
        public int Offset { get; set; }
        public bool WithDependents { get; set; } = true;

        private readonly IEnumerable<Type> types;

        public FindMultiQueryBuilder(IEnumerable<Type> types)
        {
            this.types = types;
        }

        public string Build()
        {
            // Conversão da data para iso 8601 no formato explicito do banco interna
            string stringFrom = DateUtils.ToIsoOffSetReadableWithMilis(this.From);
            StringBuilder queryBuilder = new StringBuilder();

            foreach (var type in types)
            {
                // Commas go between calls and never before the first one; an empty types list
                // yields a query with an empty body.
                if (queryBuilder.Length > 0)
                {
                    queryBuilder.Append(",");
                }

                // Fields + subfields
                string fields = new QueryFieldBuilder(type, WithDependents).Build();

                queryBuilder.AppendLine($@"entity_{type.Name} : find{type.Name}(from: ""{stringFrom}"", limit: {Limit}, offset: {Offset}) {{ {fields} }}");
            }
            
            return $"query {{ {queryBuilder.ToString()} }}";
        }
    }
}
