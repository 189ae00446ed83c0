using SQLite;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.cotacao
{
    /// <summary>
    /// Status a quotation or its items can have.
    /// </summary>
    [Table("STATUSCOTACAO")]
    public class CotacaoStatus
    {
        [PrimaryKey, Column("IDSTATUSCOTACAO")]
        public long IdStatusCotacao { get; set; }

        [Column("CODIGO")]
        public int? Codigo { get; set; }

        [Column("SIGLA")]
        public string Sigla { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
