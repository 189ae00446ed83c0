using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORRTRATIVIDADECULTURAEMAIL")]
    public class ConfiguradorSOLMERAAtividadeCulturaEmail : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORRTRATIVIDADECULTURAEMAIL")]
        public long IDConfiguradorSOLMERAAtividadeCulturaEmail { get; set; }
        [Column("IDCONFIGURADORRTR")]
        public long? IDConfiguradorSOLMERA { get; set; }
        [Column("IDCULTURA")]
        public long? IDCultura { get; set; }
        [Column("IDSERVICO")]
        public long? IDServico { get; set; }
        [Column("EMAIL")]
        public string Email { get; set; }
    }
}
