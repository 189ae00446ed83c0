using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("VINCULOLOCALFILIAL")]
    public class VinculoLocalFilial : SyncEntity
    {
        [Key] [Column("IDVINCULOLOCALFILIAL")]
        public long IDVinculoLocalFilial { get; set; }
    }
}
