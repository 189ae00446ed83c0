using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPAINELATENDIMENTOS_JUSTIFICATIVA")]
    public class ConfiguradorPainelAtendimentos_Justificativa : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPAINELATENDIMENTOS_JUSTIFICATIVA")]
        public long IDConfiguradorPainelAtendimentos_Justificativa { get; set; }
        [Column("IDCONFIGURADORPAINELATENDIMENTOS")]
        public long? IDConfiguradorPainelAtendimentos { get; set; }
    }
}
