using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDABLOQUEIO")]
    public class PedidoVendaBloqueio : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDABLOQUEIO")]
        public long IDPedidoVendaBloqueio { get; set; }
        [Column("DATAHORABLOQUEIO")]
        public DateTime? Datahorabloqueio { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long? IDClasseDeProduto { get; set; }
        [Column("IDITEMPEDIDOVENDA")]
        public long? IDItemPedidoVenda { get; set; }
        [Column("IDPEDIDOVENDA")]
        public long? IDPedidoVenda { get; set; }
        [Column("IDPOTENCIALFATURAMENTOANUAL")]
        public long? IDPotencialFaturamentoAnual { get; set; }
        [Column("IDTABELADEPRECO")]
        public long? IDTabelaDePreco { get; set; }
        [Column("IDTIPONEGOCIACAO")]
        public long? IDTipoNegociacao { get; set; }
        [Column("LIBERADO")]
        public decimal? Liberado { get; set; }
        [Column("TIPOBLOQUEIO")]
        public int? Tipobloqueio { get; set; }
        [Column("VALORLIMITEDIFERENCA")]
        public decimal? Valorlimitediferenca { get; set; }
        [Column("VALORLIMITEDISPONIVEL")]
        public decimal? Valorlimitedisponivel { get; set; }
    }
}
