using System;
using Microsoft.Data.Sqlite;
using CRMSync.Data.Generators;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CRMSync.Data.Factory
{
    public class DbContextOptionsClientFactory
    {
        /// <summary>
        /// Returns a typed builder for constructing a T context outside dependency injection.
        /// </summary>
        public static DbContextOptionsBuilder<T> GetOptionsBuilder<T>(IServiceProvider serviceProvider, string connectionString) where T : DbContext
        {
            DbContextOptionsBuilder<T> optionsBuilder = new DbContextOptionsBuilder<T>();
            ConfigureOptionsBuilder(serviceProvider, optionsBuilder, connectionString);
            return optionsBuilder;
        }
        
        public static void ConfigureOptionsBuilder(IServiceProvider serviceProvider, DbContextOptionsBuilder optionsBuilder, string connectionString)
        {
            // Migrations come from the "Migrations" assembly and SQLite foreign keys are not
            // enforced. Queries are untracked by default, so read entities must be attached before
            // saving. Client evaluation throws, and parameter values appear in logs.
            // (EF Core 3+ dropped SuppressForeignKeyEnforcement: the connection string turns the
            // keys off, and client evaluation always throws.)
            var sqliteConnectionString = new SqliteConnectionStringBuilder(connectionString) { ForeignKeys = false }.ToString();
            optionsBuilder.UseSqlite(sqliteConnectionString, b => b.MigrationsAssembly("Migrations"))
                .UseQueryTrackingBehavior(QueryTrackingBehavior.NoTracking)
                .ReplaceService<IMigrationsSqlGenerator, CustomSQLiteSqlGenerator>()
                .EnableSensitiveDataLogging(true);
        }
    }
}
