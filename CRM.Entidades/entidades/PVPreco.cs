using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>
    /// A price informed for a crop season: of a product (grain or not) for a deal type, currency
    /// and delivery place, with the day of month its payment falls due.
    /// </summary>
    [Table("PVPRECO")]
    public class PVPreco : SyncEntity
    {
        [Key] [Column("IDPVPRECO")]
        public long IDPVPreco { get; set; }
        [Column("IDPVPRODUTO")]
        public long? IDPVProduto { get; set; }
        [Column("IDPVTIPODENEGOCIACAO")]
        public long? IDPVTipoDeNegociacao { get; set; }
        [Column("IDPVMOEDA")]
        public long? IDPVMoeda { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        /// <summary>Whether the product is a grain (priced by the bag).</summary>
        [Column("GRAO")]
        public bool? Grao { get; set; }
        [Column("NUMERODIAVENCIMENTO")]
        public int? NumeroDiaVencimento { get; set; }
        [Column("VALOR")]
        public decimal? Valor { get; set; }
        [NotMapped]
        public Produto ProdutoEntidade { get; set; }
    }
}
