using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FLUXODEATIVIDADEACOMPANHAMENTOJUSTIFICATIVA")]
    public class FluxoDeAtividadeAcompanhamentoJustificativa : SyncEntity
    {
        [Key] [Column("IDFLUXODEATIVIDADEACOMPANHAMENTOJUSTIFICATIVA")]
        public long IDFluxoDeAtividadeAcompanhamentoJustificativa { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
    }
}
