using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORJORNADATRABALHOFERIAS")]
    public class ConfiguradorJornadaTrabalhoFerias : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORJORNADATRABALHOFERIAS")]
        public long IDConfiguradorJornadaTrabalhoFerias { get; set; }
        [Column("IDCONFIGURADORJORNADATRABALHO")]
        public long? IDConfiguradorJornadaTrabalho { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
    }
}
