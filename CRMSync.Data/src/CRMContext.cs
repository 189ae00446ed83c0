/*
 * Sets up an Entity Framework Core context for the model registered under the "postgre" tag in the
 * public schema, with untracked queries and no automatic change detection or lazy loading. During
 * model creation it also scans loaded assemblies for concrete IEntity types, maps each one,
 * lowercases its table name and records the names in _entity, which _entityList returns.
 * GetServerTime reads the database clock with a raw command on the context's own connection.
 */
using CRM.Entidades.sincronizador;
using CRMSync.Data.Extensions;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using CRMSync.Common.Database;
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore.Storage;
using System.Data;

namespace CRMSync.Data
{
    public class CRMContext : DbContext, IDbContext, IThreadSafeDbContext
    {
        /// <summary>
        /// Set only by AddEntities while the model is being built, and null until then.
        /// </summary>
        public List<string> _entity;

        public CRMContext(DbContextOptions<CRMContext> options)
           : base(options)
        {
            ChangeTracker.AutoDetectChangesEnabled = false;
            ChangeTracker.QueryTrackingBehavior = QueryTrackingBehavior.NoTracking;
            ChangeTracker.LazyLoadingEnabled = false;
        }

        public DbSet<T> Set<T>() where T : class
        {
            return base.Set<T>();
        }

        protected override void OnModelCreating(ModelBuilder builder)
        {
            builder.HasDefaultSchema("public");
            builder.AddEntities("postgre");

            base.OnModelCreating(builder);
            // Runs after base.OnModelCreating, so the reflected types are added on top of what
            // AddEntities("postgre") registered; Entity(type) reuses the existing builder for a
            // type that is already mapped.
            AddEntities(builder);
        }

        public IDbContextTransaction BeginTransaction()
        {
            return Database.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        public override int SaveChanges()
        {
            return this.SaveChangesWithCyclicReference(() =>
            {
                return base.SaveChanges();
            });
        }

        public DateTime GetServerTime()
        {
            // Opened explicitly because the raw ADO.NET command below uses the context's
            // connection, which EF otherwise opens only around its own operations.
            Database.OpenConnection();
            using (var command = Database.GetDbConnection().CreateCommand())
            {
                command.CommandText = "select now()";
                // The scalar is cast straight to DateTime, so any other result type throws
                // InvalidCastException.
                return (DateTime)command.ExecuteScalar();
            }
        }

        public List<string> _entityList()
        {
            return _entity;
        }

        public void AddEntities(ModelBuilder modelBuilder)
        {
            var types = GetTypes();
            _entity = new List<string>();
            foreach (var type in types)
            {
                var entityType = modelBuilder.Entity(type).Metadata;
                // For example, a table named "PessoaFisica" becomes "pessoafisica", the lowercase
                // form DataUtil compares against.
                entityType.Relational().TableName = entityType.Relational().TableName.ToLower();
                _entity.Add(entityType.Relational().TableName);
            }
        }

        public IEnumerable<Type> GetTypes()
        {
            // Searches only assemblies already loaded whose full name contains "Entidades"; types
            // with no namespace are dropped, and interfaces and abstract classes are skipped, so
            // IEntity itself is never mapped.
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(x => x.FullName.Contains("Entidades"))
                .SelectMany(t => t.GetTypes())
                .Where(type => !string.IsNullOrEmpty(type.Namespace))
                .Where(type => typeof(IEntity).IsAssignableFrom(type) && !type.IsAbstract);
        }
    }
}
