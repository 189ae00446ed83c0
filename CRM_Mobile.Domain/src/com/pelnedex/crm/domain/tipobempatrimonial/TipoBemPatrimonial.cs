using SQLite;

namespace com.pelnedex.crm.domain.tipobempatrimonial
{
    /// <summary>
    /// Kind of asset.
    /// </summary>
    [Table("TIPOBEMPATRIMONIAL")]
    public class TipoBemPatrimonial
    {
        [PrimaryKey, Column("IDTIPOBEMPATRIMONIAL")]
        public long idTipoBemPatrimonial { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }
        public override string ToString() => descricao;
    }
}
