using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("IDIOMA")]
    public class Idioma : SyncEntity
    {
        [Key] [Column("IDIDIOMA")]
        public long IDIdioma { get; set; }
    }
}
