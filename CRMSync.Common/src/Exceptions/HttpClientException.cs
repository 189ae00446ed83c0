using System;

namespace CRMSync.Common.Exceptions
{
    /// <summary>
    /// A failed answer of the sync server; Detail keeps the server's technical detail (stack
    /// trace, inner message) apart from the message shown to the user.
    /// </summary>
    public class HttpClientException : Exception
    {
        public HttpClientException(string message) : base(message) { }

        public HttpClientException(string message, string detail) : base(message)
        {
            Detail = detail;
        }

        public string Detail { get; }
    }
}
