/*
 * Builds a native SQL query that selects rows of TEntity's table whose filter key is among the ids
 * returned by a filter query supplied by the caller, and that already have a userrecordstate row
 * for the given dbid and idtable. The constructor resolves the column and table names from the
 * entity type and prepares the filter once; GetQuery only assembles the text.
 */
using System;
using System.Linq;
using CRM.Entidades.sincronizador;
using CRMSync.Common.Database.Native;
using CRMSync.Common.Reflections;

namespace CRMSync.Data.Specifications
{
    public class NativeSQLContainsSpecificationWithUserRecordState<TEntity> : IQueryFilter
       where TEntity : SyncEntity
    {
        private readonly string preparedSQL;
        private readonly string filterKeyColumnName;
        private readonly string tableName;
        private readonly long dbid;
        private readonly long idtable;
        public NativeSQLContainsSpecificationWithUserRecordState(string userId, long dbid, long idtable, string filter)
        {

            var entityType = typeof(TEntity);
            this.filterKeyColumnName = EntityUtils.GetFilterKeyColumnName(entityType);
            this.tableName = EntityUtils.GetTableName(entityType);
            // Every "?" is replaced by userId as raw text, and the filter's result must have a
            // column named id, because the query joins on filtro.id.
            this.preparedSQL = filter.Replace("?", userId);
           
            this.dbid = dbid;
            this.idtable = idtable;
        }


        public string GetQuery()
        {
            return $@" with filtro as ( {preparedSQL} )
                    select 
                        table_filter.{filterKeyColumnName} as filter_id,
                        table_filter.synchronization_key,
                        table_filter.updated_at
                    from {tableName} as table_filter
                    inner join filtro
                        on table_filter.{filterKeyColumnName} = filtro.id
                    inner join userrecordstate u
                        on table_filter.synchronization_key = u.synchronization_key
                        and ({dbid} = u.dbid)
                        and ({idtable} = u.idtable) ";
        }
    }
}
