using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

namespace CRMSync.Common.Database
{
    /// <summary>
    /// The EF Core context of the sync (the server's CRMContext, the client's CRMClientContext).
    /// </summary>
    public interface IDbContext
    {
        DbSet<T> Set<T>() where T : class;

        IDbContextTransaction BeginTransaction();

        int SaveChanges();
    }

    /// <summary>
    /// A context that several threads of the server may use; it also tells the database time.
    /// </summary>
    public interface IThreadSafeDbContext
    {
        System.DateTime GetServerTime();
    }
}
