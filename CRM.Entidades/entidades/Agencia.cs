using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AGENCIA")]
    public class Agencia : SyncEntity
    {
        [Key] [Column("IDAGENCIA")]
        public long IDAgencia { get; set; }
    }
}
