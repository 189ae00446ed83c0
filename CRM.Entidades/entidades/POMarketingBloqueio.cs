using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGBLOQUEIO")]
    public class POMarketingBloqueio : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGBLOQUEIO")]
        public long IDPOMarketingBloqueio { get; set; }
    }
}
