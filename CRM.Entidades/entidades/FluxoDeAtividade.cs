using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FLUXODEATIVIDADE")]
    public class FluxoDeAtividade : SyncEntity
    {
        [Key] [Column("IDFLUXODEATIVIDADE")]
        public long IDFluxoDeAtividade { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
