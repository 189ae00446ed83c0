using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FLUXODEATIVIDADEPERFILACESSO")]
    public class FluxoDeAtividadePerfilAcesso : SyncEntity
    {
        [Key] [Column("IDFLUXODEATIVIDADEPERFILACESSO")]
        public long IDFluxoDeAtividadePerfilAcesso { get; set; }
    }
}
