using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("LIMITECREDITOFATURADOAVENCER")]
    public class LimiteCreditoFaturadoAVencer : SyncEntity
    {
        [Key] [Column("IDLIMITECREDITOFATURADOAVENCER")]
        public long IDLimiteCreditoFaturadoAVencer { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("VALOR")]
        public decimal? Valor { get; set; }
    }
}
