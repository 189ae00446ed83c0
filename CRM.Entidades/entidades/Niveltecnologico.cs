using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("NIVELTECNOLOGICO")]
    public class Niveltecnologico : SyncEntity
    {
        [Key] [Column("IDNIVELTECNOLOGICO")]
        public long IDNiveltecnologico { get; set; }
    }
}
