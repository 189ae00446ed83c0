using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPLANTIODECENDIO")]
    public class ConfiguradorPlantioDecendio : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPLANTIODECENDIO")]
        public long IdConfiguradorPlantioDecendio { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("DIAFINALIZACAO")]
        public DateTime DiaFinalizacao { get; set; }
    }
}
