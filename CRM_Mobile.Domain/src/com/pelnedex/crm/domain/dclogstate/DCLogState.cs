/*
 * Maps one synchronization run by ID. It holds the database, start time and optional end time,
 * client and server logs as bytes, bytes sent, an optional in-progress value, app version, device
 * model, sync type and package name.
 */
using System;
using SQLite;
using System.Linq.Expressions;

namespace com.pelnedex.crm.domain.dclogstate
{
	public class DCLogState
	{
		[PrimaryKey]
		[Column("ID")]
		public long id { get; set; }
	
		[Column("DBID")]
		public long dbId { get; set; }
	
		[Column("DATAHORAINICIO")]
		public DateTime dataHoraInicio { get; set; }
	
		[Column("DATAHORAFIM")]
		public DateTime? dataHoraFim { get; set; }
	
		[Column("LOGCLIENT")]
		public byte[] logClient { get; set; }
	
		[Column("LOGSERVER")]
		public byte[] logServer { get; set; }
	
		[Column("BYTESTRANSMITIDOS")]
		public decimal bytesTransmitidos { get; set; }
	
		[Column("SINCRONIZANDO")]
		public decimal? sincronizando { get; set; }
	
		[Column("POCKETVERSION")]
		public string pocketVersion { get; set; }
		
		[Column("MODELO_MARCA")]
		public string ModeloMarca { get; set; }
		
		[Column("TIPOSINCRONIZACAO")]
		public int TipoSincronizacao { get; set; }
		
		[Column("PACKAGENAME")]
		public string PackageName { get; set; }

		/// <summary>
		/// New instances start at 1, and a value read from a row replaces it.
		/// </summary>
		[Column("VERSAOSINCRONIZADOR")]
		public int VersaoSincronizador { get; set; } = 1;
	}
}
