using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORSOLICITACAO")]
    public class ConfiguradorSolicitacao : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORSOLICITACAO")]
        public long IDConfiguradorSolicitacao { get; set; }
    }
}
