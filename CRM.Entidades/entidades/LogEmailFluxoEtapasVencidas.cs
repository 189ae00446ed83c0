using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("LOGEMAILFLUXOETAPASVENCIDAS")]
    public class LogEmailFluxoEtapasVencidas : SyncEntity
    {
        [Key] [Column("IDLOGEMAILFLUXOETAPASVENCIDAS")]
        public long IDLogEmailFluxoEtapasVencidas { get; set; }
        [Column("IDFLUXODEATIVIDADE")]
        public long? IDFluxoDeAtividade { get; set; }
        [Column("IDFLUXODEATIVIDADEACOMPANHAMENTO")]
        public long? IDFluxoDeAtividadeAcompanhamento { get; set; }
        [Column("IDFLUXODEATIVIDADEETAPA")]
        public long? IDFluxoDeAtividadeEtapa { get; set; }
    }
}
