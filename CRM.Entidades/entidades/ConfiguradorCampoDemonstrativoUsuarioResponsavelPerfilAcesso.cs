using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCAMPODEMONSTRATIVOUSUARIORESPONSAVELPERFILACESSO")]
    public class ConfiguradorCampoDemonstrativoUsuarioResponsavelPerfilAcesso : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCAMPODEMONSTRATIVOUSUARIORESPONSAVELPERFILACESSO")]
        public long IDConfiguradorCampoDemonstrativoUsuarioResponsavelPerfilAcesso { get; set; }
        [Column("IDCONFIGURADORCAMPODEMONSTRATIVO")]
        public long? IDConfiguradorCampoDemonstrativo { get; set; }
    }
}
