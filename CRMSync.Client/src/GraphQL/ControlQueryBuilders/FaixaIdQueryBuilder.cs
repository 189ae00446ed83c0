/*
 * Returns a fixed faixaid query asking for the start and end of an id range.
 */
using CRMSync.Common.GraphQL;
using Serilog;

namespace CRMSync.Client.GraphQL.ControlQueryBuilders
{
    public class FaixaIdQueryBuilder
    {
        public FaixaIdQueryBuilder()
        {
        }

        public string Build()
        {
            return "query { faixaid { fim inicio } }";
        }
    }

}
