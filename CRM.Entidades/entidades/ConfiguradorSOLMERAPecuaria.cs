using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORRTRPECUARIA")]
    public class ConfiguradorSOLMERAPecuaria : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORRTRPECUARIA")]
        public long IDConfiguradorSOLMERAPecuaria { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("NOMENCLATURASOLMERAPECUARIA")]
        public string NomenclaturaSOLMERAPecuaria { get; set; }
    }
}
