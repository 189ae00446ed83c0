/*
 * Links a corrective action to a request by pairing their ids; no property is marked as primary
 * key.
 */
using SQLite;

namespace com.pelnedex.crm.domain.acaocorretivasolicitacao
{
	public class AcaoCorretivaSolicitacao
	{
		[Column("IDACAOCORRETIVA")]
		public long IDAcaoCorretiva { get; set; }
		[Column("IDSOLICITACAO")]
		public long IDSolicitacao { get; set; }
        [Column("IDACAOCORRETIVASOLICITACAO")]
        public long IDAcaoCorretivaSolicitacao { get; set; } = -1;
    }
}
