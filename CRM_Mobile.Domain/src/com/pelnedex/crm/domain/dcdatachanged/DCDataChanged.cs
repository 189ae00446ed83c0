/*
 * Maps a changed-data record: sync id, row id, table name, decimal command code, optional database
 * id and an XML payload stored as bytes. No primary key is declared.
 */
using SQLite;
using System.Linq.Expressions;

namespace com.pelnedex.crm.domain.dcdatachanged
{
	public class DCDataChanged
	{
		[Column("SYNCID")]
		public long syncId { get; set; }
	
		[Column("ID")]
		public long id { get; set; }
	
		[Column("TABLENAME")]
		public string tableName { get; set; }
	
		[Column("COMMAND")]
		public decimal command { get; set; }
	
		[Column("DBID")]
		public decimal? bdId { get; set; }
	
		[Column("XML")]
		public byte[] xml { get; set; }
	}
}
