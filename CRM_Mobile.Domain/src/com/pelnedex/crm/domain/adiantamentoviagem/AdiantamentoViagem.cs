/*
 * Ties an advance to a trip, storing an amount, date, validity window and user, with
 * new/changed/deleted flags; no property is marked as primary key.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.adiantamentoviagem
{
	public class AdiantamentoViagem
	{
		/// <summary>
		/// Starts at -1 on new instances rather than 0.
		/// </summary>
		[Column("IDADIANTAMENTOVIAGEM")]
		public long idAdiantamentoViagem { get; set; } = -1;
		[Column("IDADIANTAMENTO")]
		public long idAdiantamento { get; set; }
		[Column("IDVIAGEM")]
		public long idViagem { get; set; }
		[Column("VALOR")]		
		public decimal? valor { get; set; }
		[Column("DATA")]
		public DateTime data { get; set; }
		[Column("DATAINICIOVIGENCIA")]
		public DateTime? dataInicioVigencia { get; set; }
		[Column("DATAFIMVIGENCIA")]
		public DateTime? dataFimVigencia { get; set; }
		[Column("IDUSUARIO")]
		public long idUsuario { get; set; }
		public bool novo { get; set; }
		public bool alterado { get; set; }
		public bool excluido { get; set; }
	}
}
