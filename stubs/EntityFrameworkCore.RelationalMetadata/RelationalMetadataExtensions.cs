// Stand-in for EF Core 2.x's RelationalMetadataExtensions (Relational()) and
// MutableEntityTypeExtensions.GetOrAddProperty, over the EF Core 10 metadata API.
using System;
using Microsoft.EntityFrameworkCore.Metadata;

namespace Microsoft.EntityFrameworkCore.Metadata
{
    /// <summary>
    /// Relational() of a finished model (read-only metadata), as migrations see it.
    /// </summary>
    public static class RelationalReadOnlyMetadataExtensions
    {
        public static RelationalEntityTypeAnnotations Relational(this IReadOnlyEntityType entityType)
        {
            return new RelationalEntityTypeAnnotations(entityType);
        }

        public static RelationalPropertyAnnotations Relational(this IReadOnlyProperty property)
        {
            return new RelationalPropertyAnnotations(property);
        }
    }
}

namespace Microsoft.EntityFrameworkCore
{
    /// <summary>
    /// Relational() of the model being built (mutable metadata).
    /// </summary>
    public static class RelationalMetadataExtensions
    {
        public static RelationalEntityTypeAnnotations Relational(this IMutableEntityType entityType)
        {
            return new RelationalEntityTypeAnnotations(entityType);
        }

        public static RelationalPropertyAnnotations Relational(this IMutableProperty property)
        {
            return new RelationalPropertyAnnotations(property);
        }

        public static IMutableProperty GetOrAddProperty(this IMutableEntityType entityType, string name, Type propertyType)
        {
            return entityType.FindProperty(name) ?? entityType.AddProperty(name, propertyType);
        }
    }

    /// <summary>
    /// Table name of an entity type; setting it needs a mutable entity type (model building).
    /// </summary>
    public class RelationalEntityTypeAnnotations
    {
        private readonly IReadOnlyEntityType entityType;

        public RelationalEntityTypeAnnotations(IReadOnlyEntityType entityType)
        {
            this.entityType = entityType;
        }

        public string TableName
        {
            get => entityType.GetTableName();
            set => ((IMutableEntityType)entityType).SetTableName(value);
        }
    }

    /// <summary>
    /// Column name, type and defaults of a property; setting them needs a mutable property.
    /// </summary>
    public class RelationalPropertyAnnotations
    {
        private readonly IReadOnlyProperty property;

        public RelationalPropertyAnnotations(IReadOnlyProperty property)
        {
            this.property = property;
        }

        private IMutableProperty Mutable => (IMutableProperty)property;

        public string ColumnName
        {
            get => property.GetColumnName();
            set => Mutable.SetColumnName(value);
        }

        public string ColumnType
        {
            get => property.GetColumnType();
            set => Mutable.SetColumnType(value);
        }

        public string DefaultValueSql
        {
            get => property.GetDefaultValueSql();
            set => Mutable.SetDefaultValueSql(value);
        }

        public object DefaultValue
        {
            get => property.GetDefaultValue();
            set => Mutable.SetDefaultValue(value);
        }
    }
}
