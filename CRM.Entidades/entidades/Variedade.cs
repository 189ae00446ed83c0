using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("VARIEDADE")]
    public class Variedade : SyncEntity
    {
        [Key] [Column("IDVARIEDADE")]
        public long IDVariedade { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
