/*
 * Builds a getTypeName query for Id, with the name taken from T. The selection text from
 * QueryFieldBuilder is placed directly after the call, with no braces added here.
 */
using CRM.Entidades.sincronizador;
using CRMSync.Common.GraphQL;
using Serilog;

namespace CRMSync.Client.GraphQL.QueryBuilders
{
    public class GetOneQueryBuilder<T> where T : SyncEntity
    {
        public long Id { get; set; }

        public GetOneQueryBuilder()
        {

        }

        public string Build()
        {
            string fieldSelector = new QueryFieldBuilder<T>().Build();

            return $"query {{ entity: get{typeof(T).Name}(id:{Id}) {fieldSelector} }}";
        }
    }
}
