/*
 * Supplies an Entity Framework Core options builder, which ISQLQuery.ValidateSyncModel receives.
 */
using Microsoft.EntityFrameworkCore;

namespace CRM.DAO.contexto
{
    public interface IDbContextOptionsBuilderDC
    {
        DbContextOptionsBuilder GetPostgresDbContextOptionsBuilder();
    }
}
