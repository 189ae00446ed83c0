using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("POTENCIALFATURAMENTOPENDENTE")]
    public class PotencialFaturamentoPendente : SyncEntity
    {
        [Key] [Column("IDPOTENCIALFATURAMENTOPENDENTE")]
        public long IDPotencialFaturamentoPendente { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [Column("PENDENTE", TypeName = "NUMERIC")]
        public decimal? Pendente { get; set; }
    }
}
