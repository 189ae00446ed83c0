using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENS")]
    public class ConfiguradorCampoDemonstrativoAvaliacaoItens : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENS")]
        public long IDConfiguradorCampoDemonstrativoAvaliacaoItens { get; set; }
        [Column("IDCONFIGURADORCAMPODEMONSTRATIVO")]
        public long? IDConfiguradorCampoDemonstrativo { get; set; }
    }
}
