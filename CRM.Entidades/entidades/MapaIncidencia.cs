using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("MAPAINCIDENCIA")]
    public class MapaIncidencia : SyncEntity
    {
        [Key] [Column("IDMAPAINCIDENCIA")]
        public long IDMapaIncidencia { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [NotMapped]
        public Ocorrenciadegenerativa OcorrenciaDegenerativaEntidade { get; set; }
    }
}
