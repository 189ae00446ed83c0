using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONTROLEENTRADASPRODUTOSEMCARTEIRAESAIDASINSUMOSAPLICADOS")]
    public class ControleEntradasProdutosEmCarteiraESaidasInsumosAplicados : SyncEntity
    {
        [Key] [Column("IDCONTROLEENTRADASPRODUTOSEMCARTEIRAESAIDASINSUMOSAPLICADOS")]
        public long IDControleEntradasProdutosEmCarteiraESaidasInsumosAplicados { get; set; }
        [Column("IDCONTROLEPRODUTOSEMCARTEIRAEINSUMOSAPLICADOS")]
        public long? IDControleProdutosEmCarteiraEInsumosAplicados { get; set; }
    }
}
