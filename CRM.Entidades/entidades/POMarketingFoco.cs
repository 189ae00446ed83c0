using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGFOCO")]
    public class POMarketingFoco : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGFOCO")]
        public long IDPOMarketingFoco { get; set; }
    }
}
