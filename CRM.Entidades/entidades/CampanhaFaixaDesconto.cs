using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAFAIXADESCONTO")]
    public class CampanhaFaixaDesconto : SyncEntity
    {
        [Key] [Column("IDCAMPANHAFAIXADESCONTO")]
        public long IDCampanhaFaixaDesconto { get; set; }
        [Column("IDCAMPANHA")]
        public long? IDCampanha { get; set; }
    }
}
