using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REGRAAPROVACAOMARKETINGETAPA")]
    public class RegraAprovacaoMarketingEtapa : SyncEntity
    {
        [Key] [Column("IDREGRAAPROVACAOMARKETINGETAPA")]
        public long IDRegraAprovacaoMarketingEtapa { get; set; }
        [Column("IDREGRAAPROVACAOMARKETING")]
        public long? IDRegraAprovacaoMarketing { get; set; }
    }
}
