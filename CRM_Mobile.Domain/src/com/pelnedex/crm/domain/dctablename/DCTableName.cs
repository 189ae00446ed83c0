/*
 * Maps a table registry row: id, table name, key column name, optional order and an optional day
 * limit named for image field sending.
 */
using SQLite;
using System.Linq.Expressions;

namespace com.pelnedex.crm.domain.dctablename
{
	public class DCTableName
	{
		[Column("IDTABLE")]
		public long idTable { get; set; }
	
		[Column("TABLENAME")]
		public string tableName { get; set; }
	
		[Column("ORDEM")]
		public decimal? ordem { get; set; }
	
		[Column("PRIMARYKEY")]
		public string primaryKey { get; set; }
		
		[Column("LIMITEDIASENVIOCAMPOIMAGEM")]
		public long? limiteDiasEnvioCampoImagem { get; set; }
	}
}
