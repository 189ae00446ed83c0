using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORJORNADATRABALHOGERAL")]
    public class ConfiguradorJornadaTrabalhoGeral : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORJORNADATRABALHOGERAL")]
        public long IDConfiguradorJornadaTrabalhoGeral { get; set; }
        [Column("IDCONFIGURADORJORNADATRABALHO")]
        public long? IDConfiguradorJornadaTrabalho { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
    }
}
