using System;
using System.Collections.Generic;
using System.Data;

namespace CRMSync.Common.Database.Native
{
    /// <summary>
    /// Plain SQL over the local database: commands, queries mapped to objects, one shared
    /// transaction and the migration scripts.
    /// </summary>
    public interface ISqlContext : IDisposable
    {
        IDbTransaction BeginTransaction(IsolationLevel isolationLevel);

        void CommitTransaction();

        void RollbackTransaction();

        int ExecuteSqlCommand(string sql);

        /// <summary>
        /// Runs sql with the entity's properties named in mappings (column -> property) as its
        /// parameters.
        /// </summary>
        int ExecuteSqlCommand(string sql, IDictionary<string, string> mappings, object entity = null);

        IEnumerable<T> SqlQuery<T>(string sql, IDictionary<string, string> mappings) where T : class, new();

        IEnumerable<T> SqlQuery<T>(string sql, IDictionary<string, string> mappings, IDictionary<string, object> parameters) where T : class;

        bool IsMigrationPending();

        void Migrate(Action<string, int> PassoExterno = null, Action<string> PassoInterno = null);
    }

    /// <summary>
    /// Fills a newly created or migrated database with its starting rows.
    /// </summary>
    public interface ISeedDataSqlContext
    {
        void Initialize(ISqlContext context);
    }

    /// <summary>
    /// Creates (or recreates) and migrates the local database.
    /// </summary>
    public interface IClientDatabaseFactory
    {
        void Create();
    }

    /// <summary>
    /// A server-side filter of the rows a user receives, as the SQL that selects them.
    /// </summary>
    public interface IQueryFilter
    {
        string GetQuery();
    }

    /// <summary>
    /// SQL of a translated filter expression and the values of its parameters.
    /// </summary>
    public class QueryResult
    {
        public string Sql { get; set; }

        public IDictionary<string, object> Param { get; set; }
    }
}
