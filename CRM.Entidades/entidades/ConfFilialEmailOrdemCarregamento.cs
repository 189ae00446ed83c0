using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFFILIALEMAILORDEMCARREGAMENTO")]
    public class ConfFilialEmailOrdemCarregamento : SyncEntity
    {
        [Key] [Column("IDCONFFILIALEMAILORDEMCARREGAMENTO")]
        public long IDConfFilialEmailOrdemCarregamento { get; set; }
    }
}
