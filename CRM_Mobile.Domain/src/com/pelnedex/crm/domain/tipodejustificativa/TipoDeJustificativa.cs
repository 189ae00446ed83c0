using SQLite;

namespace com.pelnedex.crm.domain.tipodejustificativa
{
    /// <summary>
    /// Kind of justification (TIPODEJUSTIFICATIVA).
    /// </summary>
    [Table("TIPODEJUSTIFICATIVA")]
    public class TipoDeJustificativa
    {
        [PrimaryKey, Column("IDTIPODEJUSTIFICATIVA")]
        public long idTipoDeJustificativa { get; set; }

        [Column("CODIGO")]
        public string codigo { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }
        public override string ToString() => descricao;
    }
}
