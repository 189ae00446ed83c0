using System;
using SQLite;

namespace com.pelnedex.crm.domain.tecnicodoprodutor
{
    /// <summary>
    /// Agronomist assigned to a producer's place until dataTermino.
    /// </summary>
    [Table("TECNICODOPRODUTOR")]
    public class TecnicoDoProdutor
    {
        [PrimaryKey, Column("IDTECNICODOPRODUTOR")]
        public long idTecnicoDoProdutor { get; set; }

        [Column("IDLOCAL")]
        public long? idLocal { get; set; }

        [Column("IDTECNICOAGRONOMO")]
        public long? idTecnicoAgronomo { get; set; }

        [Column("DATATERMINO")]
        public DateTime? dataTermino { get; set; }
    }
}
