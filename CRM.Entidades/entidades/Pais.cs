using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PAIS")]
    public class Pais : SyncEntity
    {
        [Key] [Column("IDPAIS")]
        public long IDPais { get; set; }
    }
}
