/*
 * Maps a freight price range row with a price and an optional final value. ToString shows the
 * price formatted in the current culture.
 */
using SQLite;
using System.Linq.Expressions;

namespace com.pelnedex.crm.domain.faixaprecofrete
{
	public class FaixaPrecoFrete
	{
		[Column("IDFAIXAPRECOFRETE")]
		public long idFaixaPrecoFrete { get; set; }
	
		[Column("PRECO")]
		public decimal preco { get; set; }
		
		[Column ("VALORFINAL")]
		public decimal? ValorFinal { get; set; }

		public override string ToString ()
		{
			return preco.ToString();
		}
	}
}
