using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using CRMSync.Common.Database;

namespace CRMSync.Common.Repository
{
    /// <summary>
    /// Reads and writes one entity type of the local database. Writes go to the database at once
    /// (inside the open transaction, if any).
    /// </summary>
    public interface ISimpleRepository<T> where T : class
    {
        IEnumerable<T> GetAll();

        IEnumerable<T> GetAll(EntitySorter<T> orderBy);

        IEnumerable<T> Get(Expression<Func<T, bool>> filter);

        /// <summary>
        /// Rows whose properties (keys) equal the given values.
        /// </summary>
        IEnumerable<T> Get(IDictionary<string, object> filterConditions);

        T GetById(object id);

        T GetFirst();

        T GetFirst(EntitySorter<T> orderBy);

        T GetFirst(Expression<Func<T, bool>> filter);

        void InsertNoResult(T entity);

        void UpdateNoResult(T entity);

        void UpdateEntity(T entity);

        void Delete(T entity);

        void Delete(object id);

        /// <summary>
        /// Ends a unit of writes.
        /// </summary>
        void Save();
    }

    /// <summary>
    /// The repository the sync uses for a synced entity type.
    /// </summary>
    public interface ISynchronizationRepositoryClient<T> : ISimpleRepository<T> where T : class
    {
        /// <summary>
        /// Rows changed locally and not yet sent (synced = 0), take rows after skip.
        /// </summary>
        IEnumerable<T> GetAllToSync(int skip, int take);

        /// <summary>
        /// With withByteArray false the byte[] columns keep their stored values.
        /// </summary>
        void UpdateNoResult(T entity, bool withByteArray);

        T FindBySynchronizationKey(string key);

        IEnumerable<T> FindBySynchronizationKeys(List<string> keys, EntitySorter<T> orderBy);

        /// <summary>
        /// Rows among the given synchronization keys that hold local changes not yet sent.
        /// </summary>
        IEnumerable<T> FindConflitos(List<string> keys);

        void DeleteInSynchronizationKey(List<string> keys);

        void DeleteAll();
    }

    /// <summary>
    /// Gives the repository of an entity type.
    /// </summary>
    public interface ISynchronizationRepositoryFactory
    {
        ISimpleRepository<T> GetRepository<T>() where T : class;
    }

    /// <summary>
    /// The server-side repository (EF Core).
    /// </summary>
    public interface IRepository<T> where T : class
    {
        IEnumerable<T> Get(Expression<Func<T, bool>> filter);

        T GetFirst(Expression<Func<T, bool>> filter);
    }

    /// <summary>
    /// Copies an entity received from the server into a new or an existing local entity.
    /// </summary>
    public interface ISyncMapper
    {
        T Map<T>(object source);

        T Map<T>(T source, T destination);
    }
}
