using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGFOCO")]
    public class POMarketingFoco : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGFOCO")]
        public long IDPOMarketingFoco { get; set; }
        [Column("IDCULTURA")]
        public long? IDCultura { get; set; }
        [Column("IDPOMARKETINGGERAL")]
        public long? IDPOMarketingGeral { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
    }
}
