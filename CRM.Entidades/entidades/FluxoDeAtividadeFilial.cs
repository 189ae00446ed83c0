using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FLUXODEATIVIDADEFILIAL")]
    public class FluxoDeAtividadeFilial : SyncEntity
    {
        [Key] [Column("IDFLUXODEATIVIDADEFILIAL")]
        public long IDFluxoDeAtividadeFilial { get; set; }
    }
}
