using SQLite;

namespace com.pelnedex.crm.domain.tipodocumentocobranca
{
    /// <summary>
    /// Kind of billing document.
    /// </summary>
    [Table("TIPODOCUMENTOCOBRANCA")]
    public class TipoDocumentoCobranca
    {
        [PrimaryKey, Column("IDTIPODOCUMENTOCOBRANCA")]
        public long idTipoDocumentoCobranca { get; set; }

        [Column("CODIGO")]
        public string codigo { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        [Column("SIGLA")]
        public string sigla { get; set; }

        [Column("ATIVO")]
        public bool? ativo { get; set; }
        public override string ToString() => descricao;
    }
}
