using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORSOLMERAPECUARIAIMAGEM")]
    public class ConfiguradorSOLMERAPecuariaImagem : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORSOLMERAPECUARIAIMAGEM")]
        public long IDConfiguradorSOLMERAPecuariaImagem { get; set; }
    }
}
