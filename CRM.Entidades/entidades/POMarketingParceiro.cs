using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGPARCEIRO")]
    public class POMarketingParceiro : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGPARCEIRO")]
        public long IDPOMarketingParceiro { get; set; }
    }
}
