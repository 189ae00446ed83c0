using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDACOTATABELADEPRECO")]
    public class PedidoVendaCotaTabelaDePreco : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDACOTATABELADEPRECO")]
        public long IDPedidoVendaCotaTabelaDePreco { get; set; }
        [Column("IDPEDIDOVENDACOTA")]
        public long? IDPedidoVendaCota { get; set; }
        [Column("IDTABELADEPRECO")]
        public long? IDTabelaDePreco { get; set; }
    }
}
