/*
 * Runs create, read, update and delete operations and filtered queries for a single entity type.
 * DynamicQuery, built on the entity's EntityMetadata, produces the SQL text, and the shared
 * ISqlContext executes it. Reads go through ExecuteQuery, which appends sorting and paging and
 * picks the column mapping that fills the results. Writes go through ExecuteCommand, which binds
 * the entity's mapped properties as parameters. A failure in either is rethrown wrapped in an
 * exception that names the table.
 */
using CRMSync.Common.Database;
using CRMSync.Common.Database.Native;
using CRMSync.Common.Reflections;
using CRMSync.Common.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace CRMSync.Data.Native
{
    public class SqlExecutor<TEntity>
      where TEntity : class
    {
        private readonly ISqlContext sqlContext;
        private readonly DynamicQuery<TEntity> dynamicQuery;
        private readonly EntityMetadata<TEntity> metadata;

        public SqlExecutor(ISqlContext sqlContext)
        {
            this.sqlContext = sqlContext;
            // The metadata is built once per executor and shared with the query builder, so both
            // work from the same table and column mappings.
            this.metadata = new EntityMetadata<TEntity>();
            this.dynamicQuery = new DynamicQuery<TEntity>(metadata);
        }

        private void ExecuteCommand(string query, object entity = null)
        {
            try
            {
                // Passing metadata.Columns as the mappings means only mapped properties of the
                // entity are bound as parameters.
                sqlContext.ExecuteSqlCommand(query, this.metadata.Columns, entity);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Concat("Erro ao executar comando na tabela \"", this.metadata.TableName, "\""), ex);
            }
        }

        private IEnumerable<TEntity> ExecuteQuery(string inputQuery, IDictionary<string, object> parameters = null, EntitySorter<TEntity> orderBy = null, int? skip = null, int? take = null, bool loadByteArray = true)
        {
            try
            {
                var query = new StringBuilder(inputQuery);

                // Clauses are appended in the order sort, limit, offset; for example, take 20 and
                // skip 40 add " limit 20 offset 40".
                if (orderBy != null)
                    query.Append(orderBy.ToOrderBy());

                if (take != null)
                {
                    query.Append(" limit ");
                    query.Append(take.Value);
                }

                if (skip != null)
                {
                    query.Append(" offset ");
                    query.Append(skip.Value);
                }

                // The mapping without byte array columns leaves those properties unfilled on the
                // returned entities.
                IDictionary<string, string> columns = loadByteArray ? this.metadata.Columns : this.metadata.ColumnsNotByteArray;

                return this.sqlContext.SqlQuery<TEntity>(query.ToString(), columns, parameters);
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao consultar tabela \"" + metadata.TableName + "\"", ex);
            }
        }

        public TEntity GetById(object id)
        {
            var param = new Dictionary<string, object>();
            // The id is bound under the name of the key field.
            param.Add(this.dynamicQuery.GetKeyField(), id);

            // When no row matches, FirstOrDefault gives null.
            return this.ExecuteQuery(this.dynamicQuery.GetSelectByIdCommand(), param).FirstOrDefault();
        }

        public IEnumerable<TEntity> GetByFilter(IDictionary<string, object> parameters, EntitySorter<TEntity> orderBy = null, int? skip = null, int? take = null, bool loadByteArray = true)
        {
            var sqlCommand = string.Empty;
            // Null or empty parameters select every row; otherwise the same parameters shape the
            // filtered command and are bound to it.
            if (loadByteArray)
                sqlCommand = parameters.IsNullOrEmpty() ? this.dynamicQuery.GetSelectAllCommand() : this.dynamicQuery.GetSelectWithParameters(parameters);
            else
                sqlCommand = parameters.IsNullOrEmpty() ? this.dynamicQuery.GetSelectAllCommandWithoutByteArray() : this.dynamicQuery.GetSelectWithParametersWithoutByteArray(parameters);

            return this.ExecuteQuery(sqlCommand.ToString(), parameters, orderBy, skip, take, loadByteArray);
        }
        public IEnumerable<TEntity> GetByIn(IDictionary<string, object> parameters, EntitySorter<TEntity> orderBy = null, int? skip = null, int? take = null, bool loadByteArray = true)
        {
            if (parameters.IsNullOrEmpty())
            {
                var sqlCommand = string.Empty;
                if (loadByteArray)
                    sqlCommand = this.dynamicQuery.GetSelectAllCommand();
                else
                    sqlCommand = this.dynamicQuery.GetSelectAllCommandWithoutByteArray();
                return this.ExecuteQuery(sqlCommand, parameters, orderBy, skip, take, loadByteArray);
            }
            IDictionary<string, object> result = null;
            // The in-query builder hands back its own parameter dictionary through result, and
            // that dictionary, not the input, is bound.
            string query = this.dynamicQuery.GetSelectWithInParameters(in parameters, out result, loadByteArray);
            return this.ExecuteQuery(query, result, orderBy, skip, take, loadByteArray);
        }
        public IEnumerable<TEntity> GetAll()
        {
            // No sorting or paging is applied, and byte array columns are loaded.
            return this.ExecuteQuery(this.dynamicQuery.GetSelectAllCommand());
        }

        public void Insert(TEntity entity)
        {
            bool hasId = false;
            // hasId is true only when the entity has a key field and that property currently holds
            // a non-null value; the flag is passed on to the insert command builder.
            if (!this.metadata.KeyField.IsNullOrEmpty())
                hasId = (ObjectUtils.GetPropertyValue(entity, this.metadata.KeyField) != null);

            this.ExecuteCommand(this.dynamicQuery.GetInsertCommand(hasId), entity);
        }

        public void Update(TEntity entity, bool withByteArray = true)
        {
            this.ExecuteCommand(this.dynamicQuery.GetUpdateCommand(withByteArray), entity);
        }

        public void UpdateEntity(TEntity entity)
        {
            this.ExecuteCommand(this.dynamicQuery.GetUpdateEntityCommand(true), entity);
        }

        public void Delete(TEntity entity)
        {
            this.ExecuteCommand(this.dynamicQuery.GetDeleteCommand(), entity);
        }

        public void DeleteInSynchronizationKey(List<string> keyList)
        {
            // No entity is passed, so ExecuteSqlCommand binds no parameters for this command.
            this.ExecuteCommand(this.dynamicQuery.GetDeleteSynchronizationKeyCommand(keyList));
        }

        public void DeleteAll()
        {
            this.ExecuteCommand(this.dynamicQuery.GetDeleteAllCommand());
        }

        public IEnumerable<TEntity> Query(Expression<Func<TEntity, bool>> filter, EntitySorter<TEntity> orderBy = null, int? skip = null, int? take = null)
        {
            QueryResult queryResult = this.dynamicQuery.GetDynamicQuery(filter);

            // The filter expression is turned into SQL plus parameters, and results always include
            // byte array columns.
            return this.ExecuteQuery(queryResult.Sql, queryResult.Param, orderBy, skip, take, true);
        }
    }
}
