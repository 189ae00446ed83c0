using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("OPORTUNIDADENOTA")]
    public class OportunidadeNota : SyncEntity
    {
        [Key] [Column("IDOPORTUNIDADENOTA")]
        public long IDOportunidadeNota { get; set; }
    }
}
