using System.Reflection;
using CRM.Entidades.sincronizador;
using CRMSync.Common.Reflections;
using CRMSync.Data.Converters;
using CRMSync.Data.Generators;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;

namespace CRMSync.Data.Configuration
{
    /// <summary>
    /// Adds database-generated sync columns and sequence-drawn keys to the shared conventions for
    /// PostgreSQL.
    /// </summary>
    public class PostgreEntityMappingConfiguration : EntityMappingConfigurationBase, IEntityMappingConfiguration
    {
        public PostgreEntityMappingConfiguration(System.Type entityType) : base(entityType) { }

        protected override void CustomizeEntityMap(ModelBuilder modelBuilder)
        {
            // Only SyncEntity types get this. EF Core expects the database to fill these columns
            // and reads them back after saving: CreatedAt and SynchronizationKey on insert,
            // UpdatedAt and Version on every insert and update.
            if (TypeUtils.IsAssignableFrom(EntityType, typeof(SyncEntity)))
            {
                //Importante el orden de la definición de las columnas SYNC
                EntityBuilder.Property(nameof(SyncEntity.CreatedAt))
                    .ValueGeneratedOnAdd();

                EntityBuilder.Property(nameof(SyncEntity.SynchronizationKey))
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uuid");

                //El campo UpdateAt se va actualizar cada vez que realice una modificación
                EntityBuilder.Property(nameof(SyncEntity.UpdatedAt))
                    .ValueGeneratedOnAddOrUpdate();

                //El campo version se va actualizar cada vez que realice una modificación
                EntityBuilder.Property(nameof(SyncEntity.Version))
                    .ValueGeneratedOnAddOrUpdate();
            }
        }

        protected override void CustomizePropertyMap(IMutableProperty property)
        {
            // Shadow properties have no CLR property, so prop is null for them.
            var prop = EntityType.GetProperty(property.Name);

            if (prop != null)
            {
                //Si la propiedad tiene su sequence la generamos
                PostgreSequenceAttribute postgreSequence = prop.GetCustomAttribute<PostgreSequenceAttribute>();
                if (postgreSequence != null)
                {
                    // Each new entity takes this key from the named sequence, with one query for
                    // every added entity.
                    EntityBuilder.Property(property.Name)
                        .HasValueGenerator((p, entity) => new SequenceValueGenerator(postgreSequence.Name));
                }
            }
        }
    }
}
