// Stand-in for Toolbelt's BuildIndexesFromAnnotations (package not served here).
using System.Linq;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using IndexAttribute = Toolbelt.ComponentModel.DataAnnotations.Schema.IndexAttribute;

namespace Toolbelt.ComponentModel.DataAnnotations
{
    public static class ModelBuilderExtensions
    {
        /// <summary>
        /// Adds an index to the model for every [Index] found on the properties of the entity types
        /// already in the model. Unnamed attributes give one single-column index each.
        /// </summary>
        public static void BuildIndexesFromAnnotations(this ModelBuilder modelBuilder)
        {
            foreach (var entityType in modelBuilder.Model.GetEntityTypes().ToList())
            {
                var clrType = entityType.ClrType;
                if (clrType == null)
                    continue;

                var annotated = clrType.GetProperties()
                    .SelectMany(p => p.GetCustomAttributes<IndexAttribute>().Select(a => new { Property = p, Attribute = a }))
                    .ToList();

                foreach (var group in annotated.GroupBy(x => x.Attribute.Name ?? ("IX_" + x.Property.Name)))
                {
                    var columns = group.OrderBy(x => x.Attribute.Order).Select(x => x.Property.Name).ToArray();
                    var index = modelBuilder.Entity(clrType).HasIndex(columns).HasDatabaseName(group.Key);
                    index.IsUnique(group.Any(x => x.Attribute.IsUnique));
                }
            }
        }
    }
}
