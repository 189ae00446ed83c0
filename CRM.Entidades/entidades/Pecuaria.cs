using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PECUARIA")]
    public class Pecuaria : SyncEntity
    {
        [Key] [Column("IDPECUARIA")]
        public long IDPecuaria { get; set; }
        [NotMapped]
        public string Especie { get; set; }
        [NotMapped]
        public string Raca { get; set; }
        [NotMapped]
        public DateTime? dataLevantamento { get; set; }
        [NotMapped]
        public string numeroDeAnimais { get; set; }
        [NotMapped]
        public decimal peso { get; set; }
        [NotMapped]
        public string propriedaDedescricao { get; set; }
    }
}
