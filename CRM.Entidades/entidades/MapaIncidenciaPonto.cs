using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("MAPAINCIDENCIAPONTO")]
    public class MapaIncidenciaPonto : SyncEntity
    {
        [Key] [Column("IDMAPAINCIDENCIAPONTO")]
        public long IDMapaIncidenciaPonto { get; set; }
    }
}
