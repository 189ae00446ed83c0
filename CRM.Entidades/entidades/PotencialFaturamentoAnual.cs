using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("POTENCIALFATURAMENTOANUAL")]
    public class PotencialFaturamentoAnual : SyncEntity
    {
        [Key] [Column("IDPOTENCIALFATURAMENTOANUAL")]
        public long IDPotencialFaturamentoAnual { get; set; }
    }
}
