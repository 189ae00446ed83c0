using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FLUXODEATIVIDADEPERFILACESSOMOVEL")]
    public class FluxoDeAtividadePerfilAcessoMovel : SyncEntity
    {
        [Key] [Column("IDFLUXODEATIVIDADEPERFILACESSOMOVEL")]
        public long IDFluxoDeAtividadePerfilAcessoMovel { get; set; }
    }
}
