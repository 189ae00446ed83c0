using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REGRAAPROVACAOMARKETINGETAPAPAPELPROCESSO")]
    public class RegraAprovacaoMarketingEtapaPapelProcesso : SyncEntity
    {
        [Key] [Column("IDREGRAAPROVACAOMARKETINGETAPAPAPELPROCESSO")]
        public long IDRegraAprovacaoMarketingEtapaPapelProcesso { get; set; }
        [Column("IDPAPELPROCESSO")]
        public long? IDPapelProcesso { get; set; }
        [Column("IDREGRAAPROVACAOMARKETINGETAPA")]
        public long? IDRegraAprovacaoMarketingEtapa { get; set; }
    }
}
