using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPOSDEATENDIMENTOPOSTODETRABALHO")]
    public class TiposDeAtendimentoPostoDeTrabalho : SyncEntity
    {
        [Key] [Column("IDTIPOSDEATENDIMENTOPOSTODETRABALHO")]
        public long IDTiposDeAtendimentoPostoDeTrabalho { get; set; }
    }
}
