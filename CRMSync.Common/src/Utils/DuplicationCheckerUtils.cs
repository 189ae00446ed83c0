using System.Collections.Generic;
using System.Linq;
using CRM.Entidades.sincronizador;
using CRMSync.Common.Models;

namespace CRMSync.Common.Utils
{
    public static class DuplicationCheckerUtils
    {
        /// <summary>
        /// Fails when two records of a batch share a synchronization key, or the same entity and
        /// id; the message names the repeated ones.
        /// </summary>
        public static SimpleResult CheckSynchronizationKeyInAllEntity(IEnumerable<object> records)
        {
            var entities = records.OfType<SyncEntity>().ToList();

            var repeatedKeys = entities.Where(e => e.SynchronizationKey.HasValue)
                .GroupBy(e => e.SynchronizationKey.Value)
                .Where(g => g.Count() > 1)
                .Select(g => $"{g.First().GetType().Name} chave {g.Key}");

            var repeatedIds = entities
                .GroupBy(e => new { Type = e.GetType(), e.IdSync })
                .Where(g => g.Count() > 1)
                .Select(g => $"{g.Key.Type.Name} id {g.Key.IdSync}");

            var repeated = repeatedKeys.Concat(repeatedIds).ToList();

            return new SimpleResult
            {
                Success = repeated.Count == 0,
                Message = string.Join(", ", repeated)
            };
        }
    }
}
