using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORRTRPECUARIAIMAGEM")]
    public class ConfiguradorSOLMERAPecuariaImagem : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORRTRPECUARIAIMAGEM")]
        public long IDConfiguradorSOLMERAPecuariaImagem { get; set; }
    }
}
