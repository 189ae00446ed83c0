using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVEXCECAOCONDICAOPAGAMENTOPRODUTO")]
    public class PVExcecaoCondicaoPagamentoProduto : SyncEntity
    {
        [Key] [Column("IDPVEXCECAOCONDICAOPAGAMENTOPRODUTO")]
        public long IDPVExcecaoCondicaoPagamentoProduto { get; set; }
        [Column("IDPVEXCECAOCONDICAOPAGAMENTO")]
        public long? IDPVExcecaoCondicaoPagamento { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
    }
}
