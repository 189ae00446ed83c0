using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGVERSAO")]
    public class POMarketingVersao : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGVERSAO")]
        public long IDPOMarketingVersao { get; set; }
    }
}
