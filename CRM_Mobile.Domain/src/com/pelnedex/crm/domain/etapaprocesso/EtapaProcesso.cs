/*
 * Maps a process step keyed by IDETAPAPROCESSO with its process, discount bounds, direct-approval
 * negotiation type, exceeded credit limit value range and two numeric flags.
 */
using SQLite;
using System.Linq.Expressions;

namespace com.pelnedex.crm.domain.etapaprocesso
{
	public class EtapaProcesso
	{
		[PrimaryKey]
		[Column("IDETAPAPROCESSO")]
		public long IDEtapaProcesso { get; set; } = -1L;
		
		[Column("IDPROCESSO")]
		public long IDProcesso { get; set; } = -1L;
		
		[Column("PROCESSO")]
		public string Processo { get; set; }
		
		[Column("DESCONTOMINIMO")]
		public decimal? DescontoMinimo { get; set; }
		
		[Column("DESCONTOMAXIMO")]
		public decimal? DescontoMaximo { get; set; }
		
		[Column("IDTIPONEGOCIACAOAPROVACAODIRETA")]
		public long IDTipoNegociacaoAprovacaoDireta { get; set; }

		[Column("VALORINICIALLIMITECREDITOEXCEDIDO")]
		public decimal? ValorInicialLimiteCreditoExcedido { get; set; }
		
		[Column("VALORFINALLIMITECREDITOEXCEDIDO")]
		public decimal? ValorFinalLimiteCreditoExcedido { get; set; }
		
		[Column("VERIFICAPEDIDOTROCA")]
		public decimal VerificaPedidoTroca { get; set; }
		
		/// <summary>
		/// SQLite identifiers ignore case, so this lower-case name still matches the column.
		/// </summary>
		[Column("considerarmargemnegativa")]
		public int ConsiderarMargemNegativa { get; set; }
		
	}
}
