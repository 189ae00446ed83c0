using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPOTENCIALSERVICOSPECAS")]
    public class ConfiguradorPotencialServicosPecas : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPOTENCIALSERVICOSPECAS")]
        public long IDConfiguradorPotencialServicosPecas { get; set; }
        [Column("CPSP")]
        public string Cpsp { get; set; }
    }
}
