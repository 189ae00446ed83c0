using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("JORNADADETRABALHO")]
    public class JornadaDeTrabalho : SyncEntity
    {
        [Key] [Column("IDJORNADADETRABALHO")]
        public long IDJornadaDeTrabalho { get; set; }
    }
}
