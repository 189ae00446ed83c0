using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOPRODUTOCONCORRENTEESTAGIO")]
    public class CampoDemonstrativoProdutoConcorrenteEstagio : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTEESTAGIO")]
        public long IDCampoDemonstrativoProdutoConcorrenteEstagio { get; set; }
        [Column("IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTE")]
        public long? IDCampoDemonstrativoProdutoConcorrente { get; set; }
        [Column("IDESTAGIO")]
        public long? IDEstagio { get; set; }
    }
}
