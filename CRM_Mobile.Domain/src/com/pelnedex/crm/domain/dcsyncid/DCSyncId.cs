/*
 * Maps a SYNCID with an optional NEXTIDSYNC value.
 */
using SQLite;
using System.Linq.Expressions;

namespace com.pelnedex.crm.domain.dcsyncid
{
	public class DCSyncId
	{
		[Column("SYNCID")]
		public long syncId { get; set; }
	
		[Column("NEXTIDSYNC")]
		public long? nextIdSync { get; set; }
	
				
	}
}
