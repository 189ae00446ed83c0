using System;
using System.IO;
using CRMSync.Client.Configurations;
using Microsoft.Extensions.Logging;
using Serilog;
using Serilog.Extensions.Logging;

namespace CRMSync.Client.Services
{
    /// <summary>
    /// Log of one sync run: a file under RootPath/logs (RootPath/logs/ThreadId for a pooled run),
    /// which the run uploads to the server when it ends.
    /// </summary>
    public class LoggerProviderFactory : IDisposable
    {
        private Serilog.Core.Logger serilogLogger;
        private SerilogLoggerProvider provider;

        public string LogDirectory { get; private set; }

        public ILoggerProvider CreateProvider(ServiceConfig config)
        {
            LogDirectory = string.IsNullOrEmpty(config.ThreadId) ? config.RootPath + "/logs" : config.RootPath + "/logs/" + config.ThreadId;
            Directory.CreateDirectory(LogDirectory);

            serilogLogger = new LoggerConfiguration()
                .MinimumLevel.Information()
                .WriteTo.File(Path.Combine(LogDirectory, $"sync-{DateTime.Now:yyyyMMdd-HHmmss}.log"), shared: true)
                .CreateLogger();

            provider = new SerilogLoggerProvider(serilogLogger, false);
            return provider;
        }

        /// <summary>
        /// Writes out and closes the log file, so it can be read and sent.
        /// </summary>
        public void CloseAndFlush()
        {
            provider?.Dispose();
            provider = null;
            serilogLogger?.Dispose();
            serilogLogger = null;
        }

        public void Dispose()
        {
            CloseAndFlush();
        }
    }
}
