using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SERVICEEMAIL")]
    public class ServiceEmail : SyncEntity
    {
        [Key] [Column("IDSERVICEEMAIL")]
        public long IDServiceEmail { get; set; }
    }
}
