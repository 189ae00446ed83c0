using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FLUXODEATIVIDADEETAPA")]
    public class FluxoDeAtividadeEtapa : SyncEntity
    {
        [Key] [Column("IDFLUXODEATIVIDADEETAPA")]
        public long IDFluxoDeAtividadeEtapa { get; set; }
        [Column("COR")]
        public string Cor { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
