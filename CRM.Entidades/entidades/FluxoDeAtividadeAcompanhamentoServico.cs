using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>Link of a service to an activity-flow follow-up stage (FluxoDeAtividadeAcompanhamentoAtividadeDAO writes and lists it).</summary>
    [Table("FLUXODEATIVIDADEACOMPANHAMENTOSERVICO")]
    public class FluxoDeAtividadeAcompanhamentoServico : SyncEntity
    {
        [Key] [Column("IDFLUXODEATIVIDADEACOMPANHAMENTOSERVICO")]
        public long IDFluxoDeAtividadeAcompanhamentoServico { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }
        [Column("IDFLUXODEATIVIDADEACOMPANHAMENTO")]
        public long? IDFluxoDeAtividadeAcompanhamento { get; set; }
        [Column("IDFLUXODEATIVIDADEETAPA")]
        public long? IDFluxoDeAtividadeEtapa { get; set; }
        [Column("IDSERVICO")]
        public long? IDServico { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
    }
}
