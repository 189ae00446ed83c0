using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SERVICEEMAIL")]
    public class ServiceEmail : SyncEntity
    {
        [Key] [Column("IDSERVICEEMAIL")]
        public long IDServiceEmail { get; set; }
        [Column("DATAHORA")]
        public DateTime? DataHora { get; set; }
        [Column("ENVIADO")]
        public string Enviado { get; set; }
        [Column("TENTATIVAS")]
        public string Tentativas { get; set; }
    }
}
