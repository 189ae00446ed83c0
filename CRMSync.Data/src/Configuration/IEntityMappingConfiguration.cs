/*
 * Contract for types that add entity mappings to an EF Core ModelBuilder.
 */
using Microsoft.EntityFrameworkCore;

namespace CRMSync.Data.Configuration
{
    public interface IEntityMappingConfiguration
    {
        void Map(ModelBuilder builder);
    }
}
