using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PLANTIODECENDIO")]
    public class PlantioDecendio : SyncEntity
    {
        [Key] [Column("IDPLANTIODECENDIO")]
        public long IDPlantioDecendio { get; set; }
        [Column("IDCONFIGURADORPLANTIODECENDIO")]
        public long IDConfiguradorPlantioDecendio { get; set; }
        [Column("IDPLANTIOCOLHEITA")]
        public long IDPlantioColheita { get; set; }
        [Column("VALORDECENDIO")]
        public string ValorDecendio { get; set; }
    }
}
