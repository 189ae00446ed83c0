using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ITEMPEDIDOVENDAHISTORICOCOMISSAO")]
    public class ItemPedidoVendaHistoricoComissao : SyncEntity
    {
        [Key] [Column("IDITEMPEDIDOVENDAHISTORICOCOMISSAO")]
        public long IDItemPedidoVendaHistoricoComissao { get; set; }
        [Column("DATAHORAALTERACAO")]
        public DateTime? DataHoraAlteracao { get; set; }
        [Column("IDITEMPEDIDOVENDA")]
        public long? IDItemPedidoVenda { get; set; }
        [Column("IDUSUARIOALTERADOR")]
        public long? Idusuarioalterador { get; set; }
        [Column("VALORCOMISSAOANTERIOR")]
        public decimal? Valorcomissaoanterior { get; set; }
        [Column("VALORCOMISSAONOVO")]
        public decimal? Valorcomissaonovo { get; set; }
    }
}
