using System;

namespace CRM.Regras.exception
{
    /// <summary>
    /// A business rule refused the operation; the message is meant for the user.
    /// </summary>
    public class RegraNegocioException : Exception
    {
        public RegraNegocioException(string Mensagem) : base(Mensagem)
        {
        }

        public RegraNegocioException(string Mensagem, Exception InnerException) : base(Mensagem, InnerException)
        {
        }
    }
}
