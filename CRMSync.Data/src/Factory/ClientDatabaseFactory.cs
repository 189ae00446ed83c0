/*
 * Prepares the client SQLite database file, applies migrations and optionally seeds data. Create
 * either keeps an existing file and migrates only when migrations are pending, or deletes and
 * recreates the file before a full migration. The file path comes from the DataSource of the
 * "BaseCRM-Client" connection string. The injected createDatabaseCommand is what creates the file.
 */
using System;
using System.Data.Common;
using System.IO;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using CRMSync.Common.Database;
using CRMSync.Common.Database.Native;

namespace CRMSync.Data.Factory
{
    public class ClientDatabaseFactory : IClientDatabaseFactory
    {
        private readonly IServiceProvider serviceProvider;
        private readonly bool skipRecreate;
        private readonly Action<string> createDatabaseCommand;

        public ClientDatabaseFactory(IServiceProvider serviceProvider, bool skipRecreate, Action<string> createDatabaseCommand)
        {
            this.serviceProvider = serviceProvider;
            this.skipRecreate = skipRecreate;
            this.createDatabaseCommand = createDatabaseCommand;
        }

        public void Create()
        {
            // The context is resolved from the service provider and disposed at the end of Create,
            // after seeding has used it.
            using (ISqlContext context = serviceProvider.GetService<ISqlContext>())
            {
                if (skipRecreate)
                {
                    CreateDataBaseIfNotExists();

                    if (context.IsMigrationPending())
                    {
                        context.Migrate(null, null);
                    }
                }
                else
                {
                    // Recreation deletes any existing file first, so all stored data is lost
                    // before the migrations rebuild the schema.
                    RecreateDatabase();
                    context.Migrate(null, null);
                }

                // Seeding is optional: GetService returns null when no seed context is registered,
                // and the step is then skipped.
                ISeedDataSqlContext seedDataContext = serviceProvider.GetService<ISeedDataSqlContext>();
                if (seedDataContext != null)
                {
                    seedDataContext.Initialize(context);
                }
            }
        }

        private void CreateDataBaseIfNotExists()
        {
            string fileName = GetFilePathFromConnectionString();
            if (!File.Exists(fileName))
            {
                createDatabaseCommand.Invoke(fileName);
            }
        }

        private void RecreateDatabase()
        {
            string fileName =GetFilePathFromConnectionString();
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            createDatabaseCommand.Invoke(fileName);
        }

        private string GetFilePathFromConnectionString()
        {
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder(serviceProvider.GetRequiredService<IConfiguration>().GetConnectionString("BaseCRM-Client"));
            return builder.DataSource;
        }
    }
}
