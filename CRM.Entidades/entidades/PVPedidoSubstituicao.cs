using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOSUBSTITUICAO")]
    public class PVPedidoSubstituicao : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOSUBSTITUICAO")]
        public long IDPVPedidoSubstituicao { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [NotMapped]
        public int Count { get; set; }
        [Column("IDPVPEDIDODESTINO")]
        public long IDPVPedidoDestino { get; set; }
        [Column("IDPVPEDIDOORIGEM")]
        public long IDPVPedidoOrigem { get; set; }
        [Column("STATUSPARASUBSTITUICAO")]
        public int StatusParaSubstituicao { get; set; }
        [Column("VALORDESCONTOBONUSORIGEM")]
        public decimal ValorDescontoBonusOrigem { get; set; }
        [Column("VALORTOTALLIQUIDOORIGEM")]
        public decimal ValorTotalLiquidoOrigem { get; set; }
        [NotMapped]
        public decimal ValorTotalOrigem { get; set; }
    }
}
