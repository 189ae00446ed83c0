using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PERFILPOTENCIALECONOMICO")]
    public class Perfilpotencialeconomico : SyncEntity
    {
        [Key] [Column("IDPERFILPOTENCIALECONOMICO")]
        public long IDPerfilpotencialeconomico { get; set; }
    }
}
