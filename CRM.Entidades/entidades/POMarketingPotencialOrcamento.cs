using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGPOTENCIALORCAMENTO")]
    public class POMarketingPotencialOrcamento : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGPOTENCIALORCAMENTO")]
        public long IDPOMarketingPotencialOrcamento { get; set; }
    }
}
