using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCAMPODEMONSTRATIVOSTATUS")]
    public class ConfiguradorCampoDemonstrativoStatus : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCAMPODEMONSTRATIVOSTATUS")]
        public long IDConfiguradorCampoDemonstrativoStatus { get; set; }
        [Column("DESCRICAOSTATUS")]
        public string DescricaoStatus { get; set; }
        [Column("STATUS")]
        public int Status { get; set; }
    }
}
