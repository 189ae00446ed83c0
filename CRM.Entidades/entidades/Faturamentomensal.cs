using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FATURAMENTOMENSAL")]
    public class Faturamentomensal : SyncEntity
    {
        [Key] [Column("IDFATURAMENTOMENSAL")]
        public long IDFaturamentomensal { get; set; }
    }
}
