using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAMARKETINGPARCEIROSACAOSTATUS")]
    public class CampanhaMarketingParceirosAcaoStatus : SyncEntity
    {
        [Key] [Column("IDCAMPANHAMARKETINGPARCEIROSACAOSTATUS")]
        public long IDCampanhaMarketingParceirosAcaoStatus { get; set; }
    }
}
