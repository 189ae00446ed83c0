using System.ComponentModel.DataAnnotations;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>
    /// The server's preparation state of one table for a sync session.
    /// </summary>
    public class DCLogstateTable
    {
        [Key]
        public long IdTable { get; set; }
        public long RowCount { get; set; }
        public long RowCountConfirmed { get; set; }
        public long RowCountDelete { get; set; }
        public long RowCountDeleteConfirmed { get; set; }
        public long Sequence { get; set; }
        public SyncProcessingStatus State { get; set; }
    }
}
