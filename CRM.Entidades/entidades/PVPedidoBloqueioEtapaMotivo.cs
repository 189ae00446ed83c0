using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOBLOQUEIOETAPAMOTIVO")]
    public class PVPedidoBloqueioEtapaMotivo : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOBLOQUEIOETAPAMOTIVO")]
        public long IDPVPedidoBloqueioEtapaMotivo { get; set; }
        [Column("IDPVPEDIDOBLOQUEIOETAPA")]
        public long? IDPVPedidoBloqueioEtapa { get; set; }
        [Column("MOTIVO")]
        public string Motivo { get; set; }
        [Column("PBM")]
        public string Pbm { get; set; }
    }
}
