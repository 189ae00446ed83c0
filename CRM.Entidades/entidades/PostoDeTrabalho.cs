using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("POSTODETRABALHO")]
    public class PostoDeTrabalho : SyncEntity
    {
        [Key] [Column("IDPOSTODETRABALHO")]
        public long IDPostoDeTrabalho { get; set; }
    }
}
