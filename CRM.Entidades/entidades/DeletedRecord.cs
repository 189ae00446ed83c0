using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>
    /// A record deleted on one side, kept so the deletion reaches the other side (DELETEDRECORD table).
    /// </summary>
    [Table("deletedrecord")]
    public class DeletedRecord : ISQLiteEntity
    {
        [Key] [Column("synchronization_key")]
        public Guid SynchronizationKey { get; set; }
        [Column("deleted_at")]
        public DateTime DeletedAt { get; set; }
        [Column("table_name")]
        public string TableName { get; set; }
    }
}
