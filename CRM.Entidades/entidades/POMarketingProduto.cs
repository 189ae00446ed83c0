using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGPRODUTO")]
    public class POMarketingProduto : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGPRODUTO")]
        public long IDPOMarketingProduto { get; set; }
        [Column("IDPOMARKETINGGERAL")]
        public long? IDPOMarketingGeral { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("PRECOVENDAORCAMENTO")]
        public decimal? Precovendaorcamento { get; set; }
    }
}
