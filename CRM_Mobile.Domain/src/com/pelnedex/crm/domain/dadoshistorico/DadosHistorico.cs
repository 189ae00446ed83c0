/*
 * Holds a description with three nullable yearly values read from VALORPRIMEIROANO,
 * VALORSEGUNDOANO and VALORTERCEIROANO. No primary key is declared.
 */
using SQLite;
using System.Linq.Expressions;

namespace com.pelnedex.crm.domain.dadoshistorico
{
	public class DadosHistorico
	{
		[Column("VALORPRIMEIROANO")]
		public decimal? valorPrimeiroAno { get; set; }
	
		[Column("VALORSEGUNDOANO")]
		public decimal? valorSegundoAno { get; set; }
	
		[Column("VALORTERCEIROANO")]
		public decimal? valorTerceiroAno { get; set; }
	
		[Column("DESCRICAO")]
		public string descricao { get; set; }
	}
}
