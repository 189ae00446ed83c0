using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONJUGE")]
    public class Conjuge : SyncEntity
    {
        [Key] [Column("IDCONJUGE")]
        public long IDConjuge { get; set; }
        [Column("CPF")]
        public string cpf { get; set; }
        [Column("NOME")]
        public string nome { get; set; }
    }
}
