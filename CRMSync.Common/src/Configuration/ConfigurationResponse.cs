namespace CRMSync.Common.Configuration
{
    /// <summary>
    /// A server setting read by key; Success is false when the key does not exist.
    /// </summary>
    public class ConfigurationResponse
    {
        public bool Success { get; set; }

        public string Message { get; set; }

        public string Chave { get; set; }

        public string Valor { get; set; }
    }
}
