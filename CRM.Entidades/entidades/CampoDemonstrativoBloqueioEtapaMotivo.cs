using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOBLOQUEIOETAPAMOTIVO")]
    public class CampoDemonstrativoBloqueioEtapaMotivo : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOBLOQUEIOETAPAMOTIVO")]
        public long IDCampoDemonstrativoBloqueioEtapaMotivo { get; set; }
        [Column("IDCAMPODEMONSTRATIVOBLOQUEIOETAPA")]
        public long? IDCampoDemonstrativoBloqueioEtapa { get; set; }
    }
}
