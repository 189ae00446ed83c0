using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAPRODUTO")]
    public class CampanhaProduto : SyncEntity
    {
        [Key] [Column("IDCAMPANHAPRODUTO")]
        public long IDCampanhaProduto { get; set; }
        [Column("GATILHO")]
        public string Gatilho { get; set; }
        [Column("IDCAMPANHA")]
        public long? IDCampanha { get; set; }
    }
}
