/*
 * Lazily builds one process-wide IConfiguration under a lock and returns the same instance on
 * later calls. Sources are appsettings.json, then appsettings.{env}.json, then environment
 * variables, and later sources override earlier keys.
 */
using System;
using Microsoft.Extensions.Configuration;

namespace CRMSync.Common.Factory
{
    public sealed class ConfigurationFactory
    {
        private static readonly object padlock = new object();
        private static IConfiguration _configuration;

        private ConfigurationFactory() { }

        public static IConfiguration Create(string rootPath)
        {
            lock (padlock)
            {
                // Only the first call's rootPath is used, and later calls get the cached
                // configuration whatever path they pass.
                if (_configuration == null)
                {
                    // When the variable is unset, env is null and the second file name becomes
                    // "appsettings..json". That file is optional, so a missing one is skipped.
                    var env = Environment.GetEnvironmentVariable("Hosting:Environment");
                    _configuration = new ConfigurationBuilder()
                        .SetBasePath(rootPath)
                        .AddJsonFile("appsettings.json", optional: true, reloadOnChange: false)
                        .AddJsonFile($"appsettings.{env}.json", optional: true)
                        .AddEnvironmentVariables()
                        .Build();
                }
                return _configuration;
            }
        }
    }
}
