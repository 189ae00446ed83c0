/*
 * Maps a LOG byte blob with optional decimal SYNCID and DBID columns.
 */
using SQLite;
using System.Linq.Expressions;

namespace com.pelnedex.crm.domain.dcsynclog
{
	public class DCSyncLog
	{
		[Column("LOG")]
		public byte[] log { get; set; }
	
		[Column("SYNCID")]
		public decimal? syncId { get; set; }
	
		[Column("DBID")]
		public decimal? dbId { get; set; }
				
	}
}
