using System;
using System.Linq;
using System.Reflection;
using Microsoft.EntityFrameworkCore;

using CRMSync.Common.Converters;
using CRMSync.Common.Reflections;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Microsoft.EntityFrameworkCore.ValueGeneration.Internal;

namespace CRMSync.Data.Configuration
{
    /// <summary>
    /// Applies the shared conventions to one entity type: lowercase names, enums and bools as
    /// integers, and no cascading deletes except for owned types.
    /// </summary>
    public abstract class EntityMappingConfigurationBase : IEntityMappingConfiguration
    {
        public EntityMappingConfigurationBase(Type entityType)
        {
            EntityType = entityType;
        }

        protected abstract void CustomizeEntityMap(ModelBuilder modelBuilder);
        protected abstract void CustomizePropertyMap(IMutableProperty property);
        
        protected Type EntityType { get; set;}
        protected EntityTypeBuilder EntityBuilder { get; set; }
        protected IMutableEntityType EntityMetadata { get; set; }

        /// <summary>
        /// Subclass customization runs before the property loop, so properties it declares also get
        /// the conventions. Example: table "Customer" becomes "customer".
        /// </summary>
        public void Map(ModelBuilder modelBuilder)
        {
            EntityBuilder = modelBuilder.Entity(EntityType);
            EntityMetadata = EntityBuilder.Metadata;

            #region Convenciones
            EntityMetadata.Relational().TableName = EntityMetadata.Relational().TableName.ToLower();

            CustomizeEntityMap(modelBuilder);

            foreach (var property in EntityMetadata.GetProperties())
            {
                PropertyMap(property);
                CustomizePropertyMap(property);
            }

            // Hay que poner el DeleteBehavior a Restrict de todas las Foreign Keys que este a Cascade porque
            // el tiene unas reglas debidas al componente PlannerProvider. No se borran entidades en cascada
            // a no ser que la operación la haga este componente.
            // Excepción con las colecciones de tipos owned para las que si queremos el tener el borrado en cascade
            foreach (var fk in EntityMetadata.GetForeignKeys() .Where(fk => !fk.IsOwnership && fk.DeleteBehavior == DeleteBehavior.Cascade))
            {
                // Ownership keys keep Cascade, so owned collections are deleted together with
                // their owner.
                fk.DeleteBehavior = DeleteBehavior.Restrict;
            }
            #endregion
        }

        protected void PropertyMap(IMutableProperty property)
        {
            // Example: "CreatedAt" becomes "createdat".
            property.Relational().ColumnName = property.Relational().ColumnName.ToLower();
            Type clrType = property.ClrType;
            
            if (clrType.IsEnum)
            {
                // Mapeo del Enum a int
                ConverterMappingHints hints = new ConverterMappingHints(
                    valueGeneratorFactory: (p, t) => new TemporaryIntValueGenerator());
                // The enum type is only known at runtime, so EnumToIntValueConverter is closed
                // over it by reflection.
                ValueConverter valueConverter = 
                    (ValueConverter) TypeUtils.CreateInstance(TypeUtils.CreateType(typeof(EnumToIntValueConverter<>), clrType), hints);
                property.SetValueConverter(valueConverter);
            }
            else if (clrType == typeof(bool) || Nullable.GetUnderlyingType(clrType) == typeof(bool))
            {
                // Mapeo del bool a int
                ConverterMappingHints hints = new ConverterMappingHints(
                    valueGeneratorFactory: (p, t) => new TemporaryIntValueGenerator());
                // Covers both bool and bool?. true is stored as 1 and false as 0.
                property.SetValueConverter(new BoolToZeroOneConverter<int>(hints));
            }
        }
    }
}
