/*
 * Maps a variety row (IDVARIEDADE, description, nullable cycle) and uses the description as its
 * display text.
 */
using SQLite;
using System.Linq.Expressions;

namespace com.pelnedex.crm.domain.cultivar
{
	public class Cultivar
	{
		[Column("IDVARIEDADE")]
		public long idCultivar { get; set; }
	
		[Column("DESCRICAO")]
		public string descricao { get; set; }
		
		[Column("CICLO")]
		public decimal? ciclo { get; set; }
	
		public override string ToString ()
		{
			return descricao;
		}
	}
}
