using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TIPOBLOQUEIOPEDIDOVENDA")]
    public class TipoBloqueioPedidoVenda : SyncEntity
    {
        [Key] [Column("IDTIPOBLOQUEIOPEDIDOVENDA")]
        public long IDTipoBloqueioPedidoVenda { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDPEDIDOVENDA")]
        public long? IDPedidoVenda { get; set; }
    }
}
