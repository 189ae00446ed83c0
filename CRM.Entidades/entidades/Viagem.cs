using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("VIAGEM")]
    public class Viagem : SyncEntity
    {
        [Key] [Column("IDVIAGEM")]
        public long IDViagem { get; set; }
    }
}
