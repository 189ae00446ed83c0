using System;
using SQLite;

namespace com.pelnedex.crm.domain.vinculolocalfilial
{
    /// <summary>
    /// The distance from a partner's site to a branch, used for freight.
    /// </summary>
    [Table("VINCULOLOCALFILIAL")]
    public class VinculoLocalFilial
    {
        [PrimaryKey, Column("IDVINCULOLOCALFILIAL")]
        public long IDVinculoLocalFilial { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("DISTANCIA")]
        public decimal? Distancia { get; set; }
    }
}
