using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>Link of an inspection to an activity-flow follow-up stage (FluxoDeAtividadeAcompanhamentoAtividadeDAO writes and lists it).</summary>
    [Table("FLUXODEATIVIDADEACOMPANHAMENTOVISTORIA")]
    public class FluxoDeAtividadeAcompanhamentoVistoria : SyncEntity
    {
        [Key] [Column("IDFLUXODEATIVIDADEACOMPANHAMENTOVISTORIA")]
        public long IDFluxoDeAtividadeAcompanhamentoVistoria { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }
        [Column("IDFLUXODEATIVIDADEACOMPANHAMENTO")]
        public long? IDFluxoDeAtividadeAcompanhamento { get; set; }
        [Column("IDFLUXODEATIVIDADEETAPA")]
        public long? IDFluxoDeAtividadeEtapa { get; set; }
        [Column("IDVISTORIA")]
        public long? IDVistoria { get; set; }
        [Column("IDPLANTIO")]
        public long? IDPlantio { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
    }
}
