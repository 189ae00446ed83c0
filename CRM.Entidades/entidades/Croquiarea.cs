using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CROQUIAREA")]
    public class Croquiarea : SyncEntity
    {
        [Key] [Column("IDCROQUIAREA")]
        public long idcroquiarea { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("HALQUEIRE")]
        public string Halqueire { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [NotMapped]
        public List<object> Pontos { get; set; }
    }
}
