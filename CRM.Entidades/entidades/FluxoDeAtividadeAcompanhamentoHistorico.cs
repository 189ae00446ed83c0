using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FLUXODEATIVIDADEACOMPANHAMENTOHISTORICO")]
    public class FluxoDeAtividadeAcompanhamentoHistorico : SyncEntity
    {
        [Key] [Column("IDFLUXODEATIVIDADEACOMPANHAMENTOHISTORICO")]
        public long IDFluxoDeAtividadeAcompanhamentoHistorico { get; set; }
    }
}
