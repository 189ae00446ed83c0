using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PRECOPRODUTO")]
    public class Precoproduto : SyncEntity
    {
        [Key] [Column("IDPRECOPRODUTO")]
        public long IDPrecoproduto { get; set; }
    }
}
