using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REGRAAPROVACAOMARKETINGETAPAEMAIL")]
    public class RegraAprovacaoMarketingEtapaEmail : SyncEntity
    {
        [Key] [Column("IDREGRAAPROVACAOMARKETINGETAPAEMAIL")]
        public long IDRegraAprovacaoMarketingEtapaEmail { get; set; }
        [Column("IDREGRAAPROVACAOMARKETINGETAPA")]
        public long? IDRegraAprovacaoMarketingEtapa { get; set; }
    }
}
