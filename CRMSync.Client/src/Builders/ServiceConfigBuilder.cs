/*
 * Builds a ServiceConfig from values set through the fluent With methods. Build fills in defaults:
 * a local SQLite-style "Filename=./database.db" connection string, a 30-second request timeout, a
 * 20-minute filter timeout and LogMessages off. It requires a service token and a service URL.
 * RootPath and ThreadId pass through unchecked and may be null. The builder keeps its fields
 * between Build calls, so a default assigned once stays in place.
 */
using System;
using CRMSync.Client.Configurations;
using CRMSync.Common.Factory;
using CRMSync.Common.Models;
using Microsoft.Extensions.Configuration;
using Serilog;

namespace CRMSync.Client.Builders
{
    public class ServiceConfigBuilder
    {
        private string _connectionString;
        private string _serviceUrl;
        private string _serviceToken;

        /// <summary>
        /// Set by the constructor and replaceable through WithRootPath; the last value set before
        /// Build wins.
        /// </summary>
        private string _rootPath;
        /// <summary>
        /// The nullable numeric and bool fields use null to mean "use the default in Build", so
        /// passing null to their With methods restores the default.
        /// </summary>
        private int? _requestTimeoutInSeconds;
        private int? _filterTimeoutInMinutes;
        private bool? _logMessages;
        private string _threadId;

        public ServiceConfigBuilder(string rootPath)
        {
            _rootPath = rootPath;
        }

        public ServiceConfigBuilder WithConnectionString(string connectionString)
        {
            _connectionString = connectionString;
            return this;
        }

        public ServiceConfigBuilder WithServiceToken(string serviceToken)
        {
            _serviceToken = serviceToken;
            return this;
        }

        public ServiceConfigBuilder WithServiceUrl(string serviceUrl)
        {
            _serviceUrl = serviceUrl;
            return this;
        }

        public ServiceConfigBuilder WithRootPath(string rootPath)
        {
            _rootPath = rootPath;
            return this;
        }

        public ServiceConfigBuilder WithRequestTimeoutInSeconds(int? requestTimeoutInSeconds)
        {
            _requestTimeoutInSeconds = requestTimeoutInSeconds;
            return this;
        }

        public ServiceConfigBuilder WithFilterTimeoutInMinutes(int? filterTimeoutInMinutes)
        {
            _filterTimeoutInMinutes = filterTimeoutInMinutes;
            return this;
        }

        public ServiceConfigBuilder WithLogMessages(bool? logMessages)
        {
            _logMessages = logMessages;
            return this;
        }

        public ServiceConfigBuilder WithThreadId(string threadId)
        {
            _threadId = threadId;
            return this;
        }

        /// <summary>
        /// Throws ArgumentException when the token or the URL is null, empty or whitespace,
        /// checking the token first. Timeouts convert units here: WithRequestTimeoutInSeconds(null)
        /// gives 30 seconds, and WithFilterTimeoutInMinutes(5) gives a five-minute TimeSpan.
        /// </summary>
        public ServiceConfig Build()
        {
            var conf = new ServiceConfig();

            // An unset or whitespace connection string is replaced with the local file default,
            // and the replacement is stored back into the field.
            if (string.IsNullOrWhiteSpace(_connectionString))
            {
                _connectionString = "Filename=./database.db";
            }

            if (string.IsNullOrWhiteSpace(_connectionString))
            {
                throw new ArgumentException("Parâmetro connectionString não informado.");
            }

            conf.ConnectionString = _connectionString;

            conf.RootPath = _rootPath;

            conf.ServiceToken = _serviceToken;
            // ServiceToken is copied into conf before the check, but the exception stops conf from
            // being returned.
            if (string.IsNullOrWhiteSpace(_serviceToken))
            {
                throw new ArgumentException("Parâmetro serviceToken não informado.");
            }

            if (string.IsNullOrWhiteSpace(_serviceUrl))
            {
                throw new ArgumentException("Parâmetro serviceUrl não informado.");
            }

            conf.ServiceUrl = _serviceUrl;

            conf.RequestTimeout = TimeSpan.FromSeconds(_requestTimeoutInSeconds ?? 30);

            conf.FilterTimeout = TimeSpan.FromMinutes(_filterTimeoutInMinutes ?? 20);

            conf.LogMessages = _logMessages ?? false;

            conf.ThreadId = _threadId;

            return conf;
        }
    }
}
