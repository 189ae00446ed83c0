/*
 * Returns a fixed findStatusTabela query for every table's status. Unlike consultaStatusTabela, it
 * also requests the delete counts and takes no table id.
 */
using CRMSync.Common.GraphQL;
using Serilog;

namespace CRMSync.Client.GraphQL.ControlQueryBuilders
{
    public class FindStatusTabelaQueryBuilder
    {
        public FindStatusTabelaQueryBuilder()
        {
        }

        public string Build()
        {
            return "query { result: findStatusTabela { idtable rowcount rowcountconfirmed rowcountdelete rowcountdeleteconfirmed sequence state } }";
        }
    }
}
