using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGCALCULOREBANHOCLASSEDEPRODUTO")]
    public class ConfigCalculoRebanhoClasseDeProduto : SyncEntity
    {
        [Key] [Column("IDCONFIGCALCULOREBANHOCLASSEDEPRODUTO")]
        public long IDConfigCalculoRebanhoClasseDeProduto { get; set; }
        [Column("IDCONFIGCALCULOREBANHO")]
        public long? IdConfigCalculoRebanho { get; set; }
    }
}
