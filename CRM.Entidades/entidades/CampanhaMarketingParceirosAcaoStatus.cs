using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAMARKETINGPARCEIROSACAOSTATUS")]
    public class CampanhaMarketingParceirosAcaoStatus : SyncEntity
    {
        [Key] [Column("IDCAMPANHAMARKETINGPARCEIROSACAOSTATUS")]
        public long IDCampanhaMarketingParceirosAcaoStatus { get; set; }
        [Column("DATAHORA")]
        public DateTime? DataHora { get; set; }
        [Column("IDCAMPANHAMARKETINGACAO")]
        public long? IDCampanhaMarketingAcao { get; set; }
        [Column("IDCAMPANHAMARKETINGPARCEIROS")]
        public long? IDCampanhaMarketingParceiros { get; set; }
    }
}
