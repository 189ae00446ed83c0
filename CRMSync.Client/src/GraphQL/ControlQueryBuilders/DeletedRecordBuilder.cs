/*
 * Builds a paged deletedRecord query for one table. Fisica or Logica is appended to the field
 * name, and deletion time, synchronization key and table name are requested for each record.
 */
using System;
using CRMSync.Client.Models;
using CRMSync.Common.Utils;
using Serilog;

namespace CRMSync.Client.GraphQL.ControlQueryBuilders
{
    public class DeletedRecordBuilder
    {
        private readonly TipoExclusao tipoExclusao;

        /// <summary>
        /// A null TableName is interpolated as an empty string, giving tablename: "".
        /// </summary>
        public string TableName { get; set; } = null;
        public DateTime From { get; set; } = default;
        /// <summary>
        /// Limit and Offset page the results; the defaults fetch the first 500 records.
        /// </summary>
        public long Limit { get; set; } = 500;
        public long Offset { get; set; } = 0;

        public DeletedRecordBuilder(TipoExclusao tipoExclusao)
        {
            this.tipoExclusao = tipoExclusao;
        }

        public string Build()
        {

            // From is formatted by DateUtils; an unset From passes DateTime's default value.
            var from = DateUtils.ToIsoOffSetReadableWithMilis(From);
            // Any value other than Fisica, including an undefined enum value, selects the Logica
            // variant.
            var type = TipoExclusao.Fisica.Equals(tipoExclusao) ? "Fisica" : "Logica";

            return $"query {{ entity:deletedRecord{type}(tablename: \"{TableName}\", from: \"{from}\", limit: {Limit}, offset: {Offset}) {{ deletedat, synchronizationkey, tablename }} }}";
        }
    }
}
