using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURACOESLOGO")]
    public class ConfiguracoesLogo : SyncEntity
    {
        [Key] [Column("IDCONFIGURACOESLOGO")]
        public long IDConfiguracoesLogo { get; set; }
    }
}
