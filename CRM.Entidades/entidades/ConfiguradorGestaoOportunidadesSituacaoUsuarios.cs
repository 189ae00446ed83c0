using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGESTAOOPORTUNIDADESSITUACAOUSUARIOS")]
    public class ConfiguradorGestaoOportunidadesSituacaoUsuarios : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGESTAOOPORTUNIDADESSITUACAOUSUARIOS")]
        public long IDConfiguradorGestaoOportunidadesSituacaoUsuarios { get; set; }
        [Column("IDUSUARIOPERMITIDO")]
        public long? IDUsuarioPermitido { get; set; }
    }
}
