using SQLite;

namespace com.pelnedex.crm.domain.unidadefederativa
{
    /// <summary>
    /// State (UNIDADEFEDERATIVA): sigla is its abbreviation, descricao its name.
    /// </summary>
    [Table("UNIDADEFEDERATIVA")]
    public class UnidadeFederativa
    {
        [PrimaryKey, Column("IDUNIDADEFEDERATIVA")]
        public long idUnidadeFederativa { get; set; }

        [Column("SIGLA")]
        public string sigla { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }
        public override string ToString() => descricao;
    }
}
