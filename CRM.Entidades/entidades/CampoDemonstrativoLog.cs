using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOLOG")]
    public class CampoDemonstrativoLog : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOLOG")]
        public long IDCampoDemonstrativoLog { get; set; }
        [Column("IDCAMPODEMONSTRATIVO")]
        public long? IDCampoDemonstrativo { get; set; }
    }
}
