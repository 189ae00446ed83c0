/*
 * Maps a database log row: a LOG byte blob with a decimal SYNCID and an optional DBID.
 */
using SQLite;
using System.Linq.Expressions;

namespace com.pelnedex.crm.domain.dcdatabaselog
{
	public class DCDataBaseLog
	{
		[Column("LOG")]
		public byte[] log { get; set; }
	
		[Column("SYNCID")]
		public decimal syncid { get; set; }
	
		[Column("DBID")]
		public decimal? dbId { get; set; }
	}
}
