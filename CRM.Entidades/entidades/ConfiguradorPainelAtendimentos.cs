using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPAINELATENDIMENTOS")]
    public class ConfiguradorPainelAtendimentos : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPAINELATENDIMENTOS")]
        public long IDConfiguradorPainelAtendimentos { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("IDPERFILACESSOWEB")]
        public long? IDPerfilAcessoWEB { get; set; }
    }
}
