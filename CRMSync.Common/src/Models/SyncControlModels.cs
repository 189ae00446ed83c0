using CRM.Entidades.entidades;

namespace CRMSync.Common.Models
{
    /// <summary>
    /// Range of record ids the server reserves for one device (both ends included).
    /// </summary>
    public class FaixaId
    {
        public long Inicio { get; set; }

        public long Fim { get; set; }
    }

    /// <summary>
    /// Database id the server gives a device on its first sync, with the user it belongs to.
    /// </summary>
    public class DbId
    {
        public long IdDatabase { get; set; }

        public long IdUsuario { get; set; }
    }

    /// <summary>
    /// Closing state of a sync session.
    /// </summary>
    public class FinalizaSessaoInfo
    {
        public long SessionId { get; set; }

        public StatusSincronizacao Status { get; set; }
    }

    /// <summary>
    /// Error body the server returns with a failed HTTP status.
    /// </summary>
    public class ErrorDetails
    {
        public string Message { get; set; }

        public string Detail { get; set; }

        public string StackTrace { get; set; }
    }
}
