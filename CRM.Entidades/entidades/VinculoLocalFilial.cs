using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("VINCULOLOCALFILIAL")]
    public class VinculoLocalFilial : SyncEntity
    {
        [Key] [Column("IDVINCULOLOCALFILIAL")]
        public long IDVinculoLocalFilial { get; set; }
        [Column("DISTANCIA")]
        public string Distancia { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
    }
}
