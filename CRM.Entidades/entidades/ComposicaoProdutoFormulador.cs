using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>
    /// The nutrient content, in percent, of a product the fertilizer formulator uses as a raw
    /// material (the formulator's raw-material query reads it by product).
    /// </summary>
    [Table("COMPOSICAOPRODUTOFORMULADOR")]
    public class ComposicaoProdutoFormulador : SyncEntity
    {
        [Key] [Column("IDCOMPOSICAOPRODUTOFORMULADOR")]
        public long IDComposicaoProdutoFormulador { get; set; }
        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }
        [Column("N")]
        public decimal? N { get; set; }
        [Column("PCNA")]
        public decimal? PCNA { get; set; }
        [Column("K")]
        public decimal? K { get; set; }
        [Column("ZN")]
        public decimal? ZN { get; set; }
        [Column("B")]
        public decimal? B { get; set; }
        [Column("CA")]
        public decimal? CA { get; set; }
        [Column("S")]
        public decimal? S { get; set; }
        [Column("MO")]
        public decimal? MO { get; set; }
        [Column("MN")]
        public decimal? MN { get; set; }
        [Column("CU")]
        public decimal? CU { get; set; }
        [Column("PTOT")]
        public decimal? PTOT { get; set; }
        [Column("PH2O")]
        public decimal? PH2O { get; set; }
        [Column("PACD")]
        public decimal? PACD { get; set; }
        [Column("MG")]
        public decimal? MG { get; set; }
        [Column("SI")]
        public decimal? SI { get; set; }
    }
}
