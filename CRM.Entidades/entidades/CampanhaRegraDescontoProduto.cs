using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAREGRADESCONTOPRODUTO")]
    public class CampanhaRegraDescontoProduto : SyncEntity
    {
        [Key] [Column("IDCAMPANHAREGRADESCONTOPRODUTO")]
        public long IDCampanhaRegraDescontoProduto { get; set; }
        [Column("IDCAMPANHAREGRADESCONTO")]
        public long? IDCampanhaRegraDesconto { get; set; }
    }
}
