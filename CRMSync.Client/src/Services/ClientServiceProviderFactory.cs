using System;
using System.Net.Http;
using CRMSync.Client.Configurations;
using CRMSync.Client.GraphQL;
using CRMSync.Client.Models;
using CRMSync.Client.WebApi;
using CRMSync.Common.Conflict;
using CRMSync.Common.Database;
using CRMSync.Common.Database.Native;
using CRMSync.Common.Models;
using CRMSync.Common.Repository;
using CRMSync.Data.Cascade;
using CRMSync.Data.Database;
using CRMSync.Data.Native;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace CRMSync.Client.Services
{
    /// <summary>
    /// Builds the services of one sync run: the HTTP and GraphQL clients of the server in
    /// ServiceConfig, the local SQLite database of its connection string and the sync services
    /// over them. The provider (and what it created) is disposed when the run ends.
    /// </summary>
    public class ClientServiceProviderFactory : IDisposable
    {
        private readonly LoggerProviderFactory loggerProviderFactory;
        private readonly System.Collections.Generic.List<ServiceProvider> providers = new System.Collections.Generic.List<ServiceProvider>();

        public ClientServiceProviderFactory() : this(null)
        {
        }

        public ClientServiceProviderFactory(LoggerProviderFactory loggerProviderFactory)
        {
            this.loggerProviderFactory = loggerProviderFactory;
        }

        public ServiceProvider CreateProvider(ServiceConfig config, HostInfo hostInfo)
        {
            var services = new ServiceCollection();

            services.AddLogging(builder =>
            {
                builder.SetMinimumLevel(LogLevel.Information);
                if (loggerProviderFactory != null)
                    builder.AddProvider(loggerProviderFactory.CreateProvider(config));
            });

            services.AddSingleton(config);
            if (hostInfo != null)
                services.AddSingleton(hostInfo);
            services.AddSingleton(new SessionInfoHolder
            {
                FilterTimeout = config.FilterTimeout,
                LogMessages = config.LogMessages
            });

            // Servidor
            // One HttpClient for each service that takes one, so each may set its own timeout.
            services.AddTransient(sp => HttpClientFactory.Create(config.ServiceUrl, config.RequestTimeout, config.ServiceToken));
            services.AddSingleton(sp => new CustomGraphQLClient(
                sp.GetRequiredService<HttpClient>(),
                sp.GetRequiredService<SessionInfoHolder>(),
                sp.GetRequiredService<ILogger<CustomGraphQLClient>>()));
            services.AddTransient<IGraphQLControle>(sp => new GraphQLControle(
                sp.GetRequiredService<CustomGraphQLClient>(),
                sp.GetRequiredService<ILogger<GraphQLControle>>()));
            services.AddTransient<IGraphQLCrud, GraphQLCrud>();
            services.AddSingleton(sp => new NetworkStatisticsService(config.ServiceUrl, sp.GetRequiredService<ILogger<NetworkStatisticsService>>()));

            // Banco local
            services.AddSingleton<ISqlContext>(sp => new SqlContext(() => new SqliteConnection(config.ConnectionString), sp.GetRequiredService<ILogger<SqlContext>>()));
            services.AddSingleton<IDatabaseTransaction, SqlDatabaseTransaction>();
            services.AddTransient(typeof(ISimpleRepository<>), typeof(SqlRepository<>));
            services.AddTransient(typeof(ISynchronizationRepositoryClient<>), typeof(SynchronizationRepositoryClient<>));
            services.AddSingleton<ISynchronizationRepositoryFactory, SynchronizationRepositoryFactory>();
            services.AddSingleton<ISyncMapper, SyncMapper>();
            services.AddSingleton<ICascadeProcessor, CascadeProcessor>();
            services.AddSingleton<SyncDependentsLoader>();
            services.AddTransient(typeof(IConflictStrategy<>), typeof(ClientConflictStrategy<>));

            // Sincronização
            services.AddSingleton<StatusSincronizacaoService>();
            services.AddSingleton<EntityCache>();
            services.AddSingleton<SincronizadorControles>();
            services.AddSingleton<SincronizadorEntidadeCompleteClienteService>();
            services.AddTransient(typeof(SincronizadorEntidadeClienteService<>));
            services.AddSingleton<SincronizadorClientService>();
            services.AddSingleton<FileClientManager>();
            services.AddSingleton<SincronizadorEstatisticas>();
            services.AddSingleton<SincronizadorManager>();

            var provider = services.BuildServiceProvider();
            providers.Add(provider);
            return provider;
        }

        /// <summary>
        /// Disposes the providers this factory built (disposing one twice does nothing).
        /// </summary>
        public void Dispose()
        {
            foreach (var provider in providers)
                provider.Dispose();
            providers.Clear();
        }
    }
}
