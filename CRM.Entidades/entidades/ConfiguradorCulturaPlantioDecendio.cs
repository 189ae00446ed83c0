using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCULTURAPLANTIODECENDIO")]
    public class ConfiguradorCulturaPlantioDecendio : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCULTURAPLANTIODECENDIO")]
        public long IDConfiguradorCulturaPlantioDecendio { get; set; }
    }
}
