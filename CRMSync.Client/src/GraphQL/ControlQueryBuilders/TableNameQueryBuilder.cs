/*
 * Builds a tableName query whose selected fields are generated by QueryFieldBuilder from the
 * DCTableName type.
 */
using CRM.Entidades.entidades;
using CRMSync.Common.GraphQL;
using Serilog;

namespace CRMSync.Client.GraphQL.ControlQueryBuilders
{
    public class TableNameQueryBuilder
    {
        public TableNameQueryBuilder()
        {

        }

        public string Build()
        {
            var fieldSelector = new QueryFieldBuilder<DCTableName>().Build();

            return "query { tableName { " + fieldSelector + " } }";
        }

    }
}
