using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ITEMMENUWEB")]
    public class ItemMenuWEB : SyncEntity
    {
        [Key] [Column("IDITEMMENUWEB")]
        public long IDItemMenuWEB { get; set; }
    }
}
