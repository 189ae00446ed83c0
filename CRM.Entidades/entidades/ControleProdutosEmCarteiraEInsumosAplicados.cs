using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONTROLEPRODUTOSEMCARTEIRAEINSUMOSAPLICADOS")]
    public class ControleProdutosEmCarteiraEInsumosAplicados : SyncEntity
    {
        [Key] [Column("IDCONTROLEPRODUTOSEMCARTEIRAEINSUMOSAPLICADOS")]
        public long IDControleProdutosEmCarteiraEInsumosAplicados { get; set; }
    }
}
