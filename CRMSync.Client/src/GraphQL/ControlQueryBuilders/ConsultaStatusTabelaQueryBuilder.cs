/*
 * Builds a consultaStatusTabela query for one table id, requesting its row counts, confirmed
 * count, sequence and state under the alias result.
 */
using CRMSync.Common.GraphQL;
using Serilog;

namespace CRMSync.Client.GraphQL.ControlQueryBuilders
{
    public class ConsultaStatusTabelaQueryBuilder
    {
        private readonly long idTable;

        public ConsultaStatusTabelaQueryBuilder(long idTable)
        {
            this.idTable = idTable;
        }

        public string Build()
        {
            return $"query {{ result: consultaStatusTabela(idtable: {idTable}) {{ idtable rowcount rowcountconfirmed sequence state }} }}";
        }
    }
}
