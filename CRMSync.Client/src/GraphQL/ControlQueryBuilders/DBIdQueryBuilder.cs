/*
 * Returns a fixed query asking the server for the database id and user id.
 */
using CRMSync.Common.GraphQL;
using Serilog;

namespace CRMSync.Client.GraphQL.ControlQueryBuilders
{
    public class DBIdQueryBuilder
    {
        public DBIdQueryBuilder()
        {
        }

        public string Build()
        {
            return "query { dbid { iddatabase idusuario } }";
        }
    }
}
