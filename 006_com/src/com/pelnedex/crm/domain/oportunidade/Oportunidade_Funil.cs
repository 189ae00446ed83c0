using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    /// <summary>
    /// Sales funnel.
    /// </summary>
    [Table("OPORTUNIDADE_FUNIL")]
    public class Oportunidade_Funil
    {
        [PrimaryKey, Column("IDOPORTUNIDADE_FUNIL")]
        public long IDOportunidade_Funil { get; set; }

        [Column("NOME")]
        public string Nome { get; set; }
    }
}
