using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONVERSAOUNIDADEDEMEDIDA")]
    public class ConversaoUnidadeMedida : SyncEntity
    {
        [Key] [Column("IDCONVERSAOUNIDADEDEMEDIDA")]
        public long IDConversaoUnidadeMedida { get; set; }
        [Column("FATORCONVERSAO")]
        public decimal? FatorConversao { get; set; }
        [Column("IDUNIDADEDEMEDIDADESTINO")]
        public long? IDUnidadeDeMedidaDestino { get; set; }
        [Column("IDUNIDADEDEMEDIDAORIGEM")]
        public long? IDUnidadeDeMedidaOrigem { get; set; }
    }
}
