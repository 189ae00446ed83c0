using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPROPOSTACREDITO")]
    public class ConfiguradorPropostaCredito : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPROPOSTACREDITO")]
        public long IDConfiguradorPropostaCredito { get; set; }
    }
}
