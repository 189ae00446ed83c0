using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVEXCECAOCONDICAOPAGAMENTOCLASSEPRODUTO")]
    public class PVExcecaoCondicaoPagamentoClasseProduto : SyncEntity
    {
        [Key] [Column("IDPVEXCECAOCONDICAOPAGAMENTOCLASSEPRODUTO")]
        public long IDPVExcecaoCondicaoPagamentoClasseProduto { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long? IDClasseDeProduto { get; set; }
        [Column("IDPVEXCECAOCONDICAOPAGAMENTO")]
        public long? IDPVExcecaoCondicaoPagamento { get; set; }
    }
}
