using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAMARKETINGACAO")]
    public class CampanhaMarketingAcao : SyncEntity
    {
        [Key] [Column("IDCAMPANHAMARKETINGACAO")]
        public long IDCampanhaMarketingAcao { get; set; }
    }
}
