using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGCULTURA")]
    public class POMarketingCultura : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGCULTURA")]
        public long IDPOMarketingCultura { get; set; }
    }
}
