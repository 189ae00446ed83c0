using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>Link of a pre-planting to an activity-flow follow-up stage (FluxoDeAtividadeAcompanhamentoAtividadeDAO writes and lists it).</summary>
    [Table("FLUXODEATIVIDADEACOMPANHAMENTOPREPLANTIO")]
    public class FluxoDeAtividadeAcompanhamentoPrePlantio : SyncEntity
    {
        [Key] [Column("IDFLUXODEATIVIDADEACOMPANHAMENTOPREPLANTIO")]
        public long IDFluxoDeAtividadeAcompanhamentoPrePlantio { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }
        [Column("IDFLUXODEATIVIDADEACOMPANHAMENTO")]
        public long? IDFluxoDeAtividadeAcompanhamento { get; set; }
        [Column("IDFLUXODEATIVIDADEETAPA")]
        public long? IDFluxoDeAtividadeEtapa { get; set; }
        [Column("IDPREPLANTIO")]
        public long? IDPrePlantio { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
    }
}
