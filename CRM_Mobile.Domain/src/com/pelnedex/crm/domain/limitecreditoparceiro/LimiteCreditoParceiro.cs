/*
 * Maps one partner credit limit row: its id, the limit amount and the amount already used. The
 * class does not compute a remaining balance.
 */
namespace com.pelnedex.crm.domain.limitecreditoparceiro
{
    public class LimiteCreditoParceiro
    {
        [SQLite.Column("IDLIMITECREDITO")]
        public long idLimiteCredito { get; set; }

        [SQLite.Column("VALORLIMITE")]
        public decimal valorLimite { get; set; }

        [SQLite.Column("VALORUTILIZADO")]
        public decimal valorUtilizado { get; set; }
    }
}
