/*
 * Marks every entity of the set for deletion; rows are removed only when changes are saved.
 */
using Microsoft.EntityFrameworkCore;

namespace CRMSync.Data.Extensions
{
    public static class DbSetExtensions
    {
        public static void Clear<TEntity>(this DbSet<TEntity> source) where TEntity : class
        {
            source.RemoveRange(source);
        }
    }
}
