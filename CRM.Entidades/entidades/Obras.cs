using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("OBRAS")]
    public class Obras : SyncEntity
    {
        [Key] [Column("IDOBRAS")]
        public long IDObras { get; set; }
        [NotMapped]
        public DateTime dataInicio { get; set; }
        [NotMapped]
        public DateTime? dataTermino { get; set; }
        [NotMapped]
        public string obraDescricao { get; set; }
        [NotMapped]
        public string tipoDeObraDescricao { get; set; }
        [NotMapped]
        public decimal? valorContrato { get; set; }
    }
}
