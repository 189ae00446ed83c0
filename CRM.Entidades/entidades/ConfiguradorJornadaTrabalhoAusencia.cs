using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORJORNADATRABALHOAUSENCIA")]
    public class ConfiguradorJornadaTrabalhoAusencia : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORJORNADATRABALHOAUSENCIA")]
        public long IDConfiguradorJornadaTrabalhoAusencia { get; set; }
        [Column("IDCONFIGURADORJORNADATRABALHO")]
        public long? IDConfiguradorJornadaTrabalho { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
    }
}
