using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAREGRADESCONTO")]
    public class CampanhaRegraDesconto : SyncEntity
    {
        [Key] [Column("IDCAMPANHAREGRADESCONTO")]
        public long IDCampanhaRegraDesconto { get; set; }
        [Column("IDCAMPANHA")]
        public long? IDCampanha { get; set; }
    }
}
