using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGGERAL")]
    public class POMarketingGeral : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGGERAL")]
        public long IDPOMarketingGeral { get; set; }
    }
}
