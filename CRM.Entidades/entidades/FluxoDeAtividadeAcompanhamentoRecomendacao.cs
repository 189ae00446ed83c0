using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>Link of a recommendation to an activity-flow follow-up stage (FluxoDeAtividadeAcompanhamentoAtividadeDAO writes and lists it).</summary>
    [Table("FLUXODEATIVIDADEACOMPANHAMENTORECOMENDACAO")]
    public class FluxoDeAtividadeAcompanhamentoRecomendacao : SyncEntity
    {
        [Key] [Column("IDFLUXODEATIVIDADEACOMPANHAMENTORECOMENDACAO")]
        public long IDFluxoDeAtividadeAcompanhamentoRecomendacao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }
        [Column("IDFLUXODEATIVIDADEACOMPANHAMENTO")]
        public long? IDFluxoDeAtividadeAcompanhamento { get; set; }
        [Column("IDFLUXODEATIVIDADEETAPA")]
        public long? IDFluxoDeAtividadeEtapa { get; set; }
        [Column("IDRECOMENDACAO")]
        public long? IDRecomendacao { get; set; }
        [Column("IDPLANTIO")]
        public long? IDPlantio { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
    }
}
