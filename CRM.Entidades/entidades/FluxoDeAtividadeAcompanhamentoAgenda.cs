using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>Link of an agenda entry to an activity-flow follow-up stage (FluxoDeAtividadeAcompanhamentoAtividadeDAO writes and lists it).</summary>
    [Table("FLUXODEATIVIDADEACOMPANHAMENTOAGENDA")]
    public class FluxoDeAtividadeAcompanhamentoAgenda : SyncEntity
    {
        [Key] [Column("IDFLUXODEATIVIDADEACOMPANHAMENTOAGENDA")]
        public long IDFluxoDeAtividadeAcompanhamentoAgenda { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }
        [Column("IDFLUXODEATIVIDADEACOMPANHAMENTO")]
        public long? IDFluxoDeAtividadeAcompanhamento { get; set; }
        [Column("IDFLUXODEATIVIDADEETAPA")]
        public long? IDFluxoDeAtividadeEtapa { get; set; }
        [Column("IDAGENDA")]
        public long? IDAgenda { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
    }
}
