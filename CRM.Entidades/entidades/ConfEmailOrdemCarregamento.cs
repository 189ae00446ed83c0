using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFEMAILORDEMCARREGAMENTO")]
    public class ConfEmailOrdemCarregamento : SyncEntity
    {
        [Key] [Column("IDCONFEMAILORDEMCARREGAMENTO")]
        public long IDConfEmailOrdemCarregamento { get; set; }
    }
}
