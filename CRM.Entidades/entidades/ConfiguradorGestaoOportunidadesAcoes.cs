using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGESTAOOPORTUNIDADESACOES")]
    public class ConfiguradorGestaoOportunidadesAcoes : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGESTAOOPORTUNIDADESACOES")]
        public long IDConfiguradorGestaoOportunidadesAcoes { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDCONFIGURADORGESTAOOPORTUNIDADESNOTIFICAR")]
        public long? IDConfiguradorGestaoOportunidadesNotificar { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
    }
}
