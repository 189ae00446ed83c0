using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPAINELATENDIMENTOS_USUARIO")]
    public class ConfiguradorPainelAtendimentos_Usuario : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPAINELATENDIMENTOS_USUARIO")]
        public long IDConfiguradorPainelAtendimentos_Usuario { get; set; }
        [Column("IDCONFIGURADORPAINELATENDIMENTOS")]
        public long? IDConfiguradorPainelAtendimentos { get; set; }
    }
}
