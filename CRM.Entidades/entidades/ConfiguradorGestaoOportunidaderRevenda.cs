using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGESTAOOPORTUNIDADERREVENDA")]
    public class ConfiguradorGestaoOportunidaderRevenda : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGESTAOOPORTUNIDADERREVENDA")]
        public long IDConfiguradorGestaoOportunidaderRevenda { get; set; }
    }
}
