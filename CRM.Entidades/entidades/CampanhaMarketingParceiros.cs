using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAMARKETINGPARCEIROS")]
    public class CampanhaMarketingParceiros : SyncEntity
    {
        [Key] [Column("IDCAMPANHAMARKETINGPARCEIROS")]
        public long IDCampanhaMarketingParceiros { get; set; }
    }
}
