/*
 * Builds a logState query for SessionId. The field selection is produced by QueryFieldBuilder from
 * the DCLogstate type, so it follows that type's members.
 */
using CRM.Entidades.entidades;
using CRMSync.Common.GraphQL;
using Serilog;

namespace CRMSync.Client.GraphQL.ControlQueryBuilders
{
    public class LogStateQueryBuilder
    {
        public long SessionId { get; set; }

        public LogStateQueryBuilder()
        {

        }

        public string Build()
        {
            var fieldSelector = new QueryFieldBuilder<DCLogstate>().Build();

            return $"query {{ logState(sessionid: {SessionId}) {{ {fieldSelector} }} }}";
        }

    }
}
