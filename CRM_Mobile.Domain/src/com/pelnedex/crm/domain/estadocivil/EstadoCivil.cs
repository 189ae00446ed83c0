/*
 * Maps IDESTADOCIVIL and DESCRICAO. ToString returns the description as display text.
 */
using SQLite;
using System.Linq.Expressions;

namespace com.pelnedex.crm.domain.estadocivil
{
	public class EstadoCivil
	{
		[Column("IDESTADOCIVIL")]
		public long idEstadoCivil { get; set; }
	
		[Column("DESCRICAO")]
		public string descricao { get; set; }
	
		public override string ToString ()
		{
			return descricao;
		}
	}
}
