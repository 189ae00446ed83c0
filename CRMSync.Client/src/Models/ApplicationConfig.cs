/*
 * Client settings; the nullable timeouts and LogMessages let a missing value be told apart from
 * zero or false.
 */
namespace CRMSync.Client.Models
{
    public class ApplicationConfig
    {
        public string ConnectionString { get; set; }
        public string RootPath { get; set; }
        public int? RequestTimeoutInSeconds { get; set; }
        public int? FilterTimeoutInMinutes { get; set; }
        public bool? LogMessages { get; set; }
        public string ThreadId { get; set; }
    }
}
