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

        /// <summary>
        /// 1 on the kind the planting screen preselects.
        /// </summary>
        [Column("PADRAO")]
        public int padrao { get; set; }
        public override string ToString() => descricao;
    }
}
