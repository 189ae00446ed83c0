using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PERFILACESSOCRMVALLERIX")]
    public class PerfilAcessoCrmVallerix : SyncEntity
    {
        [Key] [Column("IDPERFILACESSOCRMVALLERIX")]
        public long IDPerfilAcessoCrmVallerix { get; set; }
    }
}
