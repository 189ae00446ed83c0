using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAMARKETINGOBJETIVOITEM")]
    public class CampanhaMarketingObjetivoItem : SyncEntity
    {
        [Key] [Column("IDCAMPANHAMARKETINGOBJETIVOITEM")]
        public long IDCampanhaMarketingObjetivoItem { get; set; }
    }
}
