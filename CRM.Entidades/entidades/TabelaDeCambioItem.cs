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
    }
}
