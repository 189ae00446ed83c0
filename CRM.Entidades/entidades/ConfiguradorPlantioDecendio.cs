using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPLANTIODECENDIO")]
    public class ConfiguradorPlantioDecendio : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPLANTIODECENDIO")]
        public long IdConfiguradorPlantioDecendio { get; set; }
        [NotMapped]
        public string Descricao { get; set; }
        [Column("DIAFINALIZACAO")]
        public DateTime DiaFinalizacao { get; set; }
        [Column("IDCONFIGURADORCULTURAPLANTIODECENDIO")]
        public long? IdConfiguradorCulturaPlantioDecendio { get; set; }
    }
}
