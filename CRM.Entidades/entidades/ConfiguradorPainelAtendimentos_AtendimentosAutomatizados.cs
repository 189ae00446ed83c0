using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPAINELATENDIMENTOS_ATENDIMENTOSAUTOMATIZADOS")]
    public class ConfiguradorPainelAtendimentos_AtendimentosAutomatizados : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPAINELATENDIMENTOS_ATENDIMENTOSAUTOMATIZADOS")]
        public long IDConfiguradorPainelAtendimentos_AtendimentosAutomatizados { get; set; }
        [Column("IDCONFIGURADORPAINELATENDIMENTOS")]
        public long? IDConfiguradorPainelAtendimentos { get; set; }
    }
}
