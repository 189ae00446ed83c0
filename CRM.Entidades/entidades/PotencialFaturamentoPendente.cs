using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("POTENCIALFATURAMENTOPENDENTE")]
    public class PotencialFaturamentoPendente : SyncEntity
    {
        [Key] [Column("IDPOTENCIALFATURAMENTOPENDENTE")]
        public long IDPotencialFaturamentoPendente { get; set; }
    }
}
