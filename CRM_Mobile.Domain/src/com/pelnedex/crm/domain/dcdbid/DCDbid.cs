/*
 * Maps a per-database sync record: its DBID and user, the last client and server log numbers, and
 * the end times of the last transmission and of the last base transmission, all nullable.
 */
using System;
using SQLite;
using System.Linq.Expressions;

namespace com.pelnedex.crm.domain.dcdbid
{
	public class DCDbid
	{
		[Column("DBID")]
		public long dbId { get; set; }
	
		[Column("LASTCLIENTLOG")]
		public long? lastClientLog { get; set; }
	
		[Column("LASTSERVERLOG")]
		public long? lastServerLog { get; set; }
	
		[Column("IDUSUARIO")]
		public long idUsuario { get; set; }
	
		[Column("FIMULTIMATRANSMISSAO")]
		public DateTime? fimultimatransmissao { get; set; }
	
		[Column("FIMULTIMATRANSMISSAOBASE")]
		public DateTime? fimultimatransmissaobase { get; set; }
				
	}
}
