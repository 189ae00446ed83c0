using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORJORNADATRABALHOUSUARIO")]
    public class ConfiguradorJornadaTrabalhoUsuario : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORJORNADATRABALHOUSUARIO")]
        public long IDConfiguradorJornadaTrabalhoUsuario { get; set; }
        [Column("IDCONFIGURADORJORNADATRABALHO")]
        public long? IDConfiguradorJornadaTrabalho { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
    }
}
