using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCULTURACOLHEITADECENDIO")]
    public class ConfiguradorCulturaColheitaDecendio : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCULTURACOLHEITADECENDIO")]
        public long IDConfiguradorCulturaColheitaDecendio { get; set; }
    }
}
