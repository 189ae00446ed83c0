using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AREAPOTENCIALCIDADE")]
    public class Areapotencialcidade : SyncEntity
    {
        [Key] [Column("IDAREAPOTENCIALCIDADE")]
        public long IDAreapotencialcidade { get; set; }
    }
}
