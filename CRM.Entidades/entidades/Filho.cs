using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FILHO")]
    public class Filho : SyncEntity
    {
        [Key] [Column("IDFILHO")]
        public long IDFilho { get; set; }
    }
}
