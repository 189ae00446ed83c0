using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("DOR")]
    public class Dor : SyncEntity
    {
        [Key] [Column("IDDOR")]
        public long IdDor { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
