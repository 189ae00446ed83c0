using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORJORNADATRABALHO")]
    public class ConfiguradorJornadaTrabalho : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORJORNADATRABALHO")]
        public long IDConfiguradorJornadaTrabalho { get; set; }
    }
}
