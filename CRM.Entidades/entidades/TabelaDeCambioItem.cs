using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TABELADECAMBIOITEM")]
    public class TabelaDeCambioItem : SyncEntity
    {
        [Key] [Column("IDTABELADECAMBIOITEM")]
        public long IDTabelaDeCambioItem { get; set; }
        [Column("COTACAO")]
        public decimal Cotacao { get; set; }
        [Column("COTACAOVENDA")]
        public decimal CotacaoVenda { get; set; }
        [Column("IDTABELADECAMBIO")]
        public long? IDTabelaDeCambio { get; set; }
        /// <summary>Month (1-12) the quote applies to.</summary>
        [Column("MESDEAPLICACAO")]
        public int MesDeAplicacao { get; set; }
        [Column("ANODEAPLICACAO")]
        public int AnoDeAplicacao { get; set; }
    }
}
