using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPODEATENDIMENTOJUSTIFICATIVASPOSTODETRABALHO")]
    public class TipoDeAtendimentoJustificativasPostoDeTrabalho : SyncEntity
    {
        [Key] [Column("IDTIPODEATENDIMENTOJUSTIFICATIVASPOSTODETRABALHO")]
        public long IDTipoDeAtendimentoJustificativasPostoDeTrabalho { get; set; }
    }
}
