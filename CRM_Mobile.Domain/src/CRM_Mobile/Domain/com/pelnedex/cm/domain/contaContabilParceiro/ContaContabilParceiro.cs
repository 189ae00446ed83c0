using SQLite;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.contaContabilParceiro
{
    /// <summary>
    /// Yearly value of a ledger account for a partner.
    /// </summary>
    [Table("CONTACONTABILPARCEIRO")]
    public class ContaContabilParceiro
    {
        [PrimaryKey, Column("IDCONTACONTABILPARCEIRO")]
        public long idContaContabilParceiro { get; set; }

        [Column("IDPARCEIRO")]
        public long? idParceiro { get; set; }

        [Column("IDCONTACONTABIL")]
        public long? idContaContabil { get; set; }

        [Column("ANO")]
        public decimal? ano { get; set; }

        [Column("VALOR")]
        public decimal? valor { get; set; }
    }
}
