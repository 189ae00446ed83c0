using SQLite;

namespace com.pelnedex.crm.domain.tipoocorrencia
{
    /// <summary>
    /// Kind of crop occurrence.
    /// </summary>
    [Table("TIPODEOCORRENCIA")]
    public class TipoOcorrencia
    {
        [PrimaryKey, Column("IDTIPODEOCORRENCIA")]
        public long idTipoOcorrencia { get; set; }

        [Column("CODIGO")]
        public string codigo { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        public override string ToString() => descricao;
    }
}
