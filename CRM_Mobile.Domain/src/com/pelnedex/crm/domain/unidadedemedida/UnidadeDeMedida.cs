using SQLite;

namespace com.pelnedex.crm.domain.unidadedemedida
{
    /// <summary>
    /// Unit of measure (UNIDADEDEMEDIDA); sigla is the abbreviation shown next to quantities.
    /// </summary>
    [Table("UNIDADEDEMEDIDA")]
    public class UnidadeDeMedida
    {
        [PrimaryKey, Column("IDUNIDADEDEMEDIDA")]
        public long idUnidadeDeMedida { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }
        [Column("SIGLA")]
        public string sigla { get; set; }

        public override string ToString()
        {
            return this.sigla;
        }
    }
}
