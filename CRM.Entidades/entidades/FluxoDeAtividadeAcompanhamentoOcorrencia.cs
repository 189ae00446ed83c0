using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FLUXODEATIVIDADEACOMPANHAMENTOOCORRENCIA")]
    public class FluxoDeAtividadeAcompanhamentoOcorrencia : SyncEntity
    {
        [Key] [Column("IDFLUXODEATIVIDADEACOMPANHAMENTOOCORRENCIA")]
        public long IDFluxoDeAtividadeAcompanhamentoOcorrencia { get; set; }
    }
}
