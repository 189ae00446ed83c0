using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPOFERIADO")]
    public class TipoFeriado : SyncEntity
    {
        [Key] [Column("IDTIPOFERIADO")]
        public long IDTipoFeriado { get; set; }
    }
}
