using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CRMSync.Common.Database;
using CRMSync.Common.Database.Native;
using CRMSync.Common.Repository;
using CRMSync.Data.Native;

namespace CRMSync.Data.Database
{
    /// <summary>
    /// Repository of one entity type over native SQL (SqlExecutor). Every write runs at once, in
    /// the context's open transaction when there is one.
    /// </summary>
    public class SqlRepository<T> : ISimpleRepository<T> where T : class
    {
        protected readonly SqlExecutor<T> executor;

        public SqlRepository(ISqlContext sqlContext)
        {
            executor = new SqlExecutor<T>(sqlContext);
        }

        public IEnumerable<T> GetAll()
        {
            return executor.GetAll().ToList();
        }

        public IEnumerable<T> GetAll(EntitySorter<T> orderBy)
        {
            return executor.GetByFilter(null, orderBy).ToList();
        }

        public IEnumerable<T> Get(Expression<Func<T, bool>> filter)
        {
            return executor.Query(filter).ToList();
        }

        public IEnumerable<T> Get(IDictionary<string, object> filterConditions)
        {
            return executor.GetByFilter(filterConditions).ToList();
        }

        public T GetById(object id)
        {
            return executor.GetById(id);
        }

        public T GetFirst()
        {
            return executor.GetByFilter(null, null, null, 1).FirstOrDefault();
        }

        public T GetFirst(EntitySorter<T> orderBy)
        {
            return executor.GetByFilter(null, orderBy, null, 1).FirstOrDefault();
        }

        public T GetFirst(Expression<Func<T, bool>> filter)
        {
            return executor.Query(filter, null, null, 1).FirstOrDefault();
        }

        public void InsertNoResult(T entity)
        {
            executor.Insert(entity);
        }

        public void UpdateNoResult(T entity)
        {
            executor.Update(entity);
        }

        public void UpdateEntity(T entity)
        {
            executor.UpdateEntity(entity);
        }

        public void Delete(T entity)
        {
            executor.Delete(entity);
        }

        /// <summary>
        /// Deletes the row with that key.
        /// </summary>
        public void Delete(object id)
        {
            var entity = executor.GetById(id);
            if (entity != null)
                executor.Delete(entity);
        }

        /// <summary>
        /// Writes are already in the database (or in its open transaction), so nothing is pending
        /// here.
        /// </summary>
        public void Save()
        {
        }
    }

    /// <summary>
    /// Repository of a synced entity type: rows to send, rows by synchronization key, conflicts.
    /// </summary>
    public class SynchronizationRepositoryClient<T> : SqlRepository<T>, ISynchronizationRepositoryClient<T> where T : class
    {
        public SynchronizationRepositoryClient(ISqlContext sqlContext) : base(sqlContext)
        {
        }

        public IEnumerable<T> GetAllToSync(int skip, int take)
        {
            var filter = new Dictionary<string, object> { { "Synced", false } };
            return executor.GetByFilter(filter, null, skip, take).ToList();
        }

        public void UpdateNoResult(T entity, bool withByteArray)
        {
            executor.Update(entity, withByteArray);
        }

        public T FindBySynchronizationKey(string key)
        {
            var filter = new Dictionary<string, object> { { "SynchronizationKey", Guid.Parse(key) } };
            return executor.GetByFilter(filter).FirstOrDefault();
        }

        public IEnumerable<T> FindBySynchronizationKeys(List<string> keys, EntitySorter<T> orderBy)
        {
            var filter = new Dictionary<string, object> { { "SynchronizationKey", keys.Select(Guid.Parse).ToList() } };
            return executor.GetByIn(filter, orderBy).ToList();
        }

        /// <summary>
        /// Rows among the keys that were changed here and not sent yet (synced = 0).
        /// </summary>
        public IEnumerable<T> FindConflitos(List<string> keys)
        {
            return FindBySynchronizationKeys(keys, null)
                .Where(e => !(bool)typeof(T).GetProperty("Synced").GetValue(e))
                .ToList();
        }

        public void DeleteInSynchronizationKey(List<string> keys)
        {
            if (keys == null || keys.Count == 0)
                return;
            executor.DeleteInSynchronizationKey(keys);
        }

        public void DeleteAll()
        {
            executor.DeleteAll();
        }
    }

    /// <summary>
    /// Gives repositories registered in the service provider, or a new one over the SQL context.
    /// </summary>
    public class SynchronizationRepositoryFactory : ISynchronizationRepositoryFactory
    {
        private readonly IServiceProvider serviceProvider;
        private readonly ISqlContext sqlContext;

        public SynchronizationRepositoryFactory(IServiceProvider serviceProvider, ISqlContext sqlContext)
        {
            this.serviceProvider = serviceProvider;
            this.sqlContext = sqlContext;
        }

        public ISimpleRepository<T> GetRepository<T>() where T : class
        {
            return (ISimpleRepository<T>)serviceProvider.GetService(typeof(ISynchronizationRepositoryClient<T>))
                ?? new SynchronizationRepositoryClient<T>(sqlContext);
        }
    }
}
