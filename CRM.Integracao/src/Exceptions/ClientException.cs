using System;

namespace CRM.Integracao.Exceptions
{
    /// <summary>
    /// Raised by the REST clients when the service answers with a status that means the request
    /// can never succeed as sent (bad request, no authorization, no access, server fault).
    /// </summary>
    public class ClientException : Exception
    {
        public ClientException(string message) : base(message)
        {
        }
    }
}
