using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PARAMETROFILIAL")]
    public class Parametrofilial : SyncEntity
    {
        [Key] [Column("IDPARAMETROFILIAL")]
        public long idparametrofilial { get; set; }
    }
}
