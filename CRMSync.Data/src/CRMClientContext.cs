/*
 * Sets up an Entity Framework Core context for the model registered under the "sqlite" tag, tuned
 * for reading: queries are untracked, and automatic change detection and lazy loading are off. On
 * model creation it adds entities through the AddEntities extension, then builds indexes from
 * index annotations. Transactions open at ReadCommitted, and SaveChanges runs the base save inside
 * SaveChangesWithCyclicReference.
 */
using CRM.Entidades.sincronizador;
using CRMSync.Data.Extensions;
using Microsoft.EntityFrameworkCore;
using CRMSync.Common.Database;
using Toolbelt.ComponentModel.DataAnnotations;
using CRM.Entidades;

using Microsoft.EntityFrameworkCore.Internal;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Storage;
using System.Data;
using Microsoft.EntityFrameworkCore.Diagnostics;

namespace CRMSync.Data
{
    public class CRMClientContext : DbContext, IDbContext
    {
        public CRMClientContext(DbContextOptions<CRMClientContext> options)
           : base(options)

        {
           
            // With no tracking by default, entities read here are not attached, so anything to be
            // saved must be attached or added to the context before SaveChanges.
            ChangeTracker.QueryTrackingBehavior = QueryTrackingBehavior.NoTracking;
            ChangeTracker.AutoDetectChangesEnabled = false;
            ChangeTracker.LazyLoadingEnabled = false;


        }

        public DbSet<T> Set<T>() where T : class
        {
            return base.Set<T>();
        }
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {

        }

        protected override void OnModelCreating(ModelBuilder builder)
        {
            // Entities must be in the model before indexes are built, because index annotations
            // can only be applied to entity types the model already has.
            builder.AddEntities("sqlite");

            base.OnModelCreating(builder);
            builder.BuildIndexesFromAnnotations();

        }

        public IDbContextTransaction BeginTransaction()
        {
            return Database.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        public override int SaveChanges()
        {
            // The base save is passed as a delegate so the extension controls when it runs.
            return this.SaveChangesWithCyclicReference(() =>
            {
                return base.SaveChanges();
            });
        }
    }
}
