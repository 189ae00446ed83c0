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

        [Column("ATIVO")]
        public bool? Ativo { get; set; }

        /// <summary>The funnel's name as the pickers show it.</summary>
        [Ignore]
        public string Descricao { get { return Nome; } set { Nome = value; } }

        public override string ToString() => Nome;
    }
}
