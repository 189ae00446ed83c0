/*
 * Maps a sequence record with nullable current and next start and end values, the last sequence
 * used and a solicitaFaixa flag.
 */
using System;
using SQLite;
using System.Linq.Expressions;

namespace com.pelnedex.crm.domain.dralatra
{
	public class DralaTra
	{
		/// <summary>
		/// sequencia is a nullable decimal, while the range bounds are nullable long.
		/// </summary>
		[Column("SEQUENCIA")]
		public Decimal? sequencia { get; set; }
	
		[Column("INICIOATUAL")]
		public long? inicioAtual { get; set; }
	
		[Column("FINALATUAL")]
		public long? finalAtual { get; set; }
	
		[Column("INICIOPROX")]
		public long? inicioProx { get; set; }
	
		[Column("FINALPROX")]
		public long? finalProx { get; set; }
	
		[Column("ULTIMASEQUENCIA")]
		public long? ultimaSequencia { get; set; }
	
		[Column("SOLICITAFAIXA")]
		public bool solicitaFaixa { get; set; }
				
	}
}
