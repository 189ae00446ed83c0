/*
 * Builds a paged deletedRecordComplete query across all tables, with no table name argument. The
 * field name carries a Fisica or Logica suffix, and the same three fields are requested for each
 * deleted record.
 */
using System;
using CRMSync.Client.Models;
using CRMSync.Common.Utils;
using Serilog;

namespace CRMSync.Client.GraphQL.ControlQueryBuilders
{
    public class DeletedRecordCompleteBuilder
    {
        private readonly TipoExclusao tipoExclusao;

        public DateTime From { get; set; } = default;
        /// <summary>
        /// Defaults request the first page of 500 records; raise Offset by Limit to read the next
        /// page.
        /// </summary>
        public long Limit { get; set; } = 500;
        public long Offset { get; set; } = 0;

        public DeletedRecordCompleteBuilder(TipoExclusao tipoExclusao)
        {
            this.tipoExclusao = tipoExclusao;
        }

        public string Build()
        {

            var from = DateUtils.ToIsoOffSetReadableWithMilis(From);
            // Only Fisica maps to the Fisica suffix; every other enum value, defined or not, gives
            // Logica.
            var type = TipoExclusao.Fisica.Equals(tipoExclusao) ? "Fisica" : "Logica";

            return $"query {{ entity:deletedRecordComplete{type}(from: \"{from}\", limit: {Limit}, offset: {Offset}) {{ deletedat, synchronizationkey, tablename }} }}";
        }
    }
}
