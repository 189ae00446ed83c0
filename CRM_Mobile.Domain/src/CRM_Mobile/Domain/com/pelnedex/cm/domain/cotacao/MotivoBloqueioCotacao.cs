using SQLite;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.cotacao
{
    /// <summary>
    /// Reason a quotation is blocked, found by its code.
    /// </summary>
    [Table("MOTIVOBLOQUEIOCOTACAO")]
    public class MotivoBloqueioCotacao
    {
        [PrimaryKey, Column("IDMOTIVOBLOQUEIOCOTACAO")]
        public long IDMotivoBloqueioCotacao { get; set; }

        [Column("CODIGO")]
        public int? Codigo { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
