using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOMAQUINARIOUSADO")]
    public class PVPedidoMaquinarioUsado : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOMAQUINARIOUSADO")]
        public long IDPVPedidoMaquinarioUsado { get; set; }
        [Column("IDMAQUINA")]
        public long? IDMaquina { get; set; }
        [Column("IDPVPEDIDO")]
        public long? IDPVPedido { get; set; }
        [Column("IDPVPEDIDOPARCELA")]
        public long? IDPVPedidoParcela { get; set; }
        [NotMapped]
        public Maquina MaquinaEntidade { get; set; }
        [NotMapped]
        public decimal? Valor { get; set; }
    }
}
