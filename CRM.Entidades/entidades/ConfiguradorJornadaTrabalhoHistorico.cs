using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORJORNADATRABALHOHISTORICO")]
    public class ConfiguradorJornadaTrabalhoHistorico : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORJORNADATRABALHOHISTORICO")]
        public long IDConfiguradorJornadaTrabalhoHistorico { get; set; }
    }
}
