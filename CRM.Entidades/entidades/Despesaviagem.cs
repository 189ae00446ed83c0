using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("DESPESAVIAGEM")]
    public class Despesaviagem : SyncEntity
    {
        [Key] [Column("IDDESPESAVIAGEM")]
        public long iddespesaviagem { get; set; }
        [Column("DATA")]
        public DateTime? Data { get; set; }
        [Column("QUANTIDADE")]
        public decimal Quantidade { get; set; }
        [NotMapped]
        public List<Rateiodespesaviagem> Rateios { get; set; }
        [Column("VALOR")]
        public decimal Valor { get; set; }
        [Column("IDDESPESA")]
        public long iddespesa { get; set; }
        [Column("IDVIAGEM")]
        public long idviagem { get; set; }
    }
}
