using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGESTAOOPORTUNIDADESSITUACAO")]
    public class ConfiguradorGestaoOportunidadesSituacao : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGESTAOOPORTUNIDADESSITUACAO")]
        public long IDConfiguradorGestaoOportunidadesSituacao { get; set; }
        [Column("PERMITEALTERARSITUACAOOG")]
        public bool PermiteAlterarSituacaoOG { get; set; }
    }
}
