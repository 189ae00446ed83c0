using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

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
        [Column("PD")]
        public string Pd { get; set; }
        [Column("VALORDECENDIO")]
        public string ValorDecendio { get; set; }
    }
}
