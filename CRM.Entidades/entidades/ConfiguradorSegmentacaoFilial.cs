using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORSEGMENTACAOFILIAL")]
    public class ConfiguradorSegmentacaoFilial : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORSEGMENTACAOFILIAL")]
        public long IDConfiguradorSegmentacaoFilial { get; set; }
        [Column("IDCONFIGURADORSEGMENTACAO")]
        public long? IDConfiguradorSegmentacao { get; set; }
    }
}
