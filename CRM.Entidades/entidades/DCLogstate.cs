using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("DCLOGSTATE")]
    public class DCLogstate : SyncEntity
    {
        [Key] [Column("IDDCLOGSTATE")]
        public long IDDCLogstate { get; set; }
    }
}
