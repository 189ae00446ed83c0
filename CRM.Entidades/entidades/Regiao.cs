using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REGIAO")]
    public class Regiao : SyncEntity
    {
        [Key] [Column("IDREGIAO")]
        public long IDRegiao { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
    }
}
