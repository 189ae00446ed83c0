using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REGIMETRIBUTARIO")]
    public class Regimetributario : SyncEntity
    {
        [Key] [Column("IDREGIMETRIBUTARIO")]
        public long IDRegimetributario { get; set; }
    }
}
