using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCOLHEITADECENDIO")]
    public class ConfiguradorColheitaDecendio : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCOLHEITADECENDIO")]
        public long IdConfiguradorColheitaDecendio { get; set; }
        [Column("DIAFINALIZACAO")]
        public string DiaFinalizacao { get; set; }
        [Column("IDCONFIGURADORCULTURACOLHEITADECENDIO")]
        public long? IdConfiguradorCulturaColheitaDecendio { get; set; }
    }
}
