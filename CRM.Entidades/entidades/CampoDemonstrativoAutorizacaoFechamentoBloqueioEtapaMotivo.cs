using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPAMOTIVO")]
    public class CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPAMOTIVO")]
        public long IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo { get; set; }
        [Column("IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA")]
        public long? IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa { get; set; }
    }
}
