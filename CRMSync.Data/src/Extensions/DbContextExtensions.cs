using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata;

namespace CRMSync.Data.Extensions
{
    public static class DbContextExtensions
    {
        /// <summary>
        /// Checks only entities this context already tracks, comparing by reference, and never
        /// queries the database.
        /// </summary>
        public static bool Exists<TContext, TEntity>(this TContext context, TEntity entity) where TContext : DbContext where TEntity : class
        {                               
            return context.Set<TEntity>().Local.Any<TEntity>(e => e == entity );
        }
        
        /// <summary>
        /// Discards pending edits to scalar properties and marks the entry Unchanged, so it is
        /// skipped by the next save.
        /// </summary>
        public static void Reset(this DbContext ctx, object entity)
        {
            if (ctx == null) {
                throw new ArgumentNullException("ctx");
            }
            if (entity == null) {
                throw new ArgumentNullException("entity");
            }

            var entry = ctx.Entry(entity);
            var dbValues = entry.OriginalValues;
            var curValues = entry.CurrentValues;

            foreach (var prop in dbValues.Properties) {
                curValues[prop.Name] = dbValues[prop.Name];
            }

            entry.State = EntityState.Unchanged;
        }

        /// <summary>
        /// Outside a transaction this is a single plain save. Inside one, optional foreign keys
        /// that close a cycle with an Added entity are cleared, saved, restored and saved again, so
        /// both saves commit or roll back together.
        /// </summary>
        public static int SaveChangesWithCyclicReference(this DbContext ctx, Func<int> saveChanges)
        {
            if (ctx.Database.CurrentTransaction == null) {
                return saveChanges();
            }

            Dictionary<ReferenceEntry, object> cachedValues = new Dictionary<ReferenceEntry, object>();

            //Cache any null foreign keys and save the context to avoid circular foreign keys
            foreach(EntityEntry entry in ctx.ChangeTracker.Entries()) {
                foreach (ReferenceEntry reference in entry.References) {
                    EntityEntry targetEntry = reference.TargetEntry;

                    //Verificamos el tipo de navegación de la referencia
                    //Si el tipo objetivo de la navegación su estado Added Verificamos las propiedades que apuntan a la entidad
                    if (targetEntry != null && targetEntry.State == EntityState.Added) {
                        // Finds navigations on the added target that point back to this entry's
                        // type. Example: A references added B, and B references A.
                        foreach (var dependantEntry in targetEntry.References.Where(r => ((INavigation)r.Metadata).ForeignKey.PrincipalEntityType.ClrType == entry.Metadata.ClrType)) {
                            if (dependantEntry != null) {
                                //Si la navegación en la entidad principal o la navegación en la entidad objetivo no es obligatoria y tiene un valor
                                //Guardamos el valor, lo ponemos a nulo y guardamos los cambios para romper la referencia cíclica
                                if (!((INavigation)dependantEntry.Metadata).ForeignKey.IsRequired && dependantEntry.CurrentValue != null) {
                                    cachedValues[dependantEntry] = dependantEntry.CurrentValue;
                                    dependantEntry.CurrentValue = null;
                                } else if (!((INavigation)reference.Metadata).ForeignKey.IsRequired && reference.CurrentValue != null) {
                                    cachedValues[reference] = reference.CurrentValue;
                                    reference.CurrentValue = null;
                                }
                            }
                        }
                    }
                }
            }

            int affected = 0;
            // The first save inserts rows without the cleared keys. Restoring them afterwards
            // makes the second save write them as updates.
            if (cachedValues.Count > 0) {
                affected = saveChanges();

                //Ponemos los valores de las navegaciones que se han vuelto nullas
                foreach(KeyValuePair<ReferenceEntry, object> entry in cachedValues) {
                    entry.Key.CurrentValue = entry.Value;
                }
            }

            // Returns the rows from both saves added together, so one row can be counted twice.
            affected += saveChanges();
            return affected;
        }
    }
}
