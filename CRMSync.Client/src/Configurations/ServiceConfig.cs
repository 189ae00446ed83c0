/*
 * Plain settings holder filled by ServiceConfigBuilder.Build, which supplies the timeout, logging
 * and connection-string defaults and requires ServiceUrl and ServiceToken.
 */
using System;
using CRMSync.Common.Factory;
using Microsoft.Extensions.Configuration;

namespace CRMSync.Client.Configurations
{
    public class ServiceConfig
    {
        public string RootPath { get; set; }

        public string ConnectionString { get; set; }

        public string ServiceUrl { get; set; }

        public string ServiceToken { get; set; }

        public TimeSpan RequestTimeout { get; set; }

        public TimeSpan FilterTimeout { get; set; }

        public bool LogMessages { get; set; }

        public string ThreadId { get; set; }
    }
}
