using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PIVO")]
    public class Pivo : SyncEntity
    {
        [Key] [Column("IDPIVO")]
        public long IDPivo { get; set; }
    }
}
