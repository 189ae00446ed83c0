using SQLite;

namespace com.pelnedex.crm.domain.tipoplantio
{
    /// <summary>
    /// Kind of planting.
    /// </summary>
    [Table("TIPODEPLANTIO")]
    public class TipoPlantio
    {
        [PrimaryKey, Column("IDTIPODEPLANTIO")]
        public long idTipoPlantio { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }
    }
}
