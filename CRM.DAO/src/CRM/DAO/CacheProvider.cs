using Microsoft.Extensions.Caching.Memory;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CRM.DAO
{
    /// <summary>
    /// Process-wide memory cache behind CacheDAO. Every instance reads and writes the same store,
    /// so "new CacheProvider()" on each call sees what earlier calls stored.
    /// </summary>
    public class CacheProvider
    {
        private static readonly MemoryCache Cache = new MemoryCache(new MemoryCacheOptions());

        /// <summary>
        /// Default of T (null for lists) when the key is missing or expired.
        /// </summary>
        public T Get<T>(string key)
        {
            return Cache.TryGetValue(key, out object value) && value is T typed ? typed : default(T);
        }

        public void Set<T>(string key, T value, DateTime expiraEm)
        {
            Cache.Set(key, value, new DateTimeOffset(expiraEm));
        }

        public IEnumerable<string> GetAllKeys()
        {
            return Cache.Keys.OfType<string>().ToList();
        }

        public void RemoveAll(params string[] keys)
        {
            foreach (string key in keys)
                Cache.Remove(key);
        }

        public void RemoveAll()
        {
            Cache.Clear();
        }
    }
}
