using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGESTAOOPORTUNIDADESNOTIFICAR")]
    public class ConfiguradorGestaoOportunidadesNotificar : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGESTAOOPORTUNIDADESNOTIFICAR")]
        public long IDConfiguradorGestaoOportunidadesNotificar { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
    }
}
