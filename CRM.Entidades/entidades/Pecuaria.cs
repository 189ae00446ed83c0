using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PECUARIA")]
    public class Pecuaria : SyncEntity
    {
        [Key] [Column("IDPECUARIA")]
        public long IDPecuaria { get; set; }
        [Column("ESPECIE")]
        public string Especie { get; set; }
        [Column("RACA")]
        public string Raca { get; set; }
        [Column("DATALEVANTAMENTO")]
        public DateTime? dataLevantamento { get; set; }
        [Column("NUMERODEANIMAIS")]
        public string numeroDeAnimais { get; set; }
        [Column("PESO")]
        public decimal peso { get; set; }
        [Column("PROPRIEDADEDESCRICAO")]
        public string propriedaDedescricao { get; set; }
    }
}
