/*
 * Maps the NUMERO, AREA and DESCRICAOSAFRA columns of a row to plain properties.
 */
using SQLite;
using System.Linq.Expressions;

namespace com.pelnedex.crm.domain.dadosprodutor
{
	public class DadosProdutor
	{
		[Column("NUMERO")]
		public int numero { get; set; }
	
		[Column("AREA")]
		public decimal area { get; set; }
	
		[Column("DESCRICAOSAFRA")]
		public string descricaoSafra { get; set; }
	}
}
