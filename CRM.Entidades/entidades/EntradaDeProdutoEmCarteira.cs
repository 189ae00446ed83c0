using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ENTRADADEPRODUTOEMCARTEIRA")]
    public class EntradaDeProdutoEmCarteira : SyncEntity
    {
        [Key] [Column("IDENTRADADEPRODUTOEMCARTEIRA")]
        public long IDEntradaDeProdutoEmCarteira { get; set; }
        [Column("IDCONTROLEENTRADASPRODUTOSEMCARTEIRAESAIDASINSUMOSAPLICADOS")]
        public long? IDControleEntradasProdutosEmCarteiraESaidasInsumosAplicados { get; set; }
    }
}
