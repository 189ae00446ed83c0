using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORANIVERSARIOTIPOPARCEIRO")]
    public class ConfiguradorAniversarioTipoParceiro : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORANIVERSARIOTIPOPARCEIRO")]
        public long IDConfiguradorAniversarioTipoParceiro { get; set; }
        [Column("IDCONFIGURADORANIVERSARIO")]
        public long? IDConfiguradorAniversario { get; set; }
    }
}
