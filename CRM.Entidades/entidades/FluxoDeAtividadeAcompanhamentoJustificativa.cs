using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FLUXODEATIVIDADEACOMPANHAMENTOJUSTIFICATIVA")]
    public class FluxoDeAtividadeAcompanhamentoJustificativa : SyncEntity
    {
        [Key] [Column("IDFLUXODEATIVIDADEACOMPANHAMENTOJUSTIFICATIVA")]
        public long IDFluxoDeAtividadeAcompanhamentoJustificativa { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDJUSTIFICATIVA")]
        public long? IDJustificativa { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
    }
}
