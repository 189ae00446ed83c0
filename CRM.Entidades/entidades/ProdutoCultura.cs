using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PRODUTOCULTURA")]
    public class ProdutoCultura : SyncEntity
    {
        [Key] [Column("IDPRODUTOCULTURA")]
        public long IDProdutoCultura { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [NotMapped]
        public decimal Dose { get; set; }
        [Column("IDCULTURA")]
        public long? IDCultura { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
    }
}
