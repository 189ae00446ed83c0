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
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDFLUXODEATIVIDADEACOMPANHAMENTO")]
        public long? IDFluxoDeAtividadeAcompanhamento { get; set; }
        [Column("IDFLUXODEATIVIDADEETAPA")]
        public long? IDFluxoDeAtividadeEtapa { get; set; }
        [Column("IDJUSTIFICATIVA")]
        public long? IDJustificativa { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
    }
}
