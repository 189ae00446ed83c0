using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AGENTE")]
    public class Agente : SyncEntity
    {
        [Key] [Column("IDAGENTE")]
        public long IDAgente { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("PARTICIPACAO")]
        public decimal Participacao { get; set; }
        [Column("IDAGENTE")]
        public long idAgente { get; set; }
        [Column("NOME")]
        public string nome { get; set; }
    }
}
