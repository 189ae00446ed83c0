/*
 * Registers each entity type that EntityUtils returns for a provider key, mapping it with that
 * provider's configuration class.
 */
using CRMSync.Common.Reflections;
using CRMSync.Data.Configuration;
using Microsoft.EntityFrameworkCore;

namespace CRMSync.Data.Extensions
{
    public static class ModelBuilderExtensions
    {
        public static void AddEntities(this ModelBuilder modelBuilder, string provider)
        {
            var entities = EntityUtils.GetEntities(provider);

            switch (provider)
            {
                case "postgre":
                    foreach (var entity in entities)
                    {
                        var cfg = new PostgreEntityMappingConfiguration(entity);
                        cfg.Map(modelBuilder);
                    }
                    break;

                case "sqlite":
                    foreach (var entity in entities)
                    {
                        var cfg = new SqliteEntityMappingConfiguration(entity);
                        cfg.Map(modelBuilder);
                    }
                    break;

                // Any provider key other than "postgre" or "sqlite" maps nothing, so this method
                // adds no entities to the model.
                default: break;
            }
        }
    }
}
