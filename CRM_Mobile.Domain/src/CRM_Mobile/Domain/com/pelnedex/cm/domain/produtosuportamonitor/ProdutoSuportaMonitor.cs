/*
 * Maps to the table produtosuportamonitor through explicit Column names, with the id starting at
 * -1 and no PrimaryKey attribute; Monitor has no Column attribute.
 */
using SQLite;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.produtosuportamonitor
{
    [Table("produtosuportamonitor")]
    public class ProdutoSuportaMonitor
    {
        [Column("idprodutosuportamonitor")]
        public long IDProdutoSuportaMonitor { get; set; } = -1;

        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }
        
        [Column("IDPRODUTOMONITOR")]
        public long IDProdutoMonitor { get; set; }

        /// <summary>
        /// Adaptado, ProcessaMapaDeAplicacao and Ativo are ints, not bools, and all start at 0.
        /// </summary>
        [Column("adaptado")]
        public int Adaptado { get; set; }

        [Column("processamapadeaplicacao")]
        public int ProcessaMapaDeAplicacao { get; set; }
        
        [Column("ativo")]
        public int Ativo { get; set; }

        public string Monitor { get; set; }
    }
}
