using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PREVISAOVENDAS")]
    public class Previsaovendas : SyncEntity
    {
        [Key] [Column("IDPREVISAOVENDAS")]
        public long IDPrevisaovendas { get; set; }
    }
}
