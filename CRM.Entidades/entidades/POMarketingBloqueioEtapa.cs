using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGBLOQUEIOETAPA")]
    public class POMarketingBloqueioEtapa : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGBLOQUEIOETAPA")]
        public long IDPOMarketingBloqueioEtapa { get; set; }
    }
}
