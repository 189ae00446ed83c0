/*
 * Maps one origin-type row keyed by Idtipoorigemclienteoportunidade, with description, active flag
 * and separate Cliente and Oportunidade flags; ToString returns the description.
 */
using SQLite;

namespace com.pelnedex.crm.domain.tipoorigemclienteoportunidade
{
	public class TipoOrigemClienteOportunidade
	{
		/// <summary>
		/// The key starts at -1 until a row or caller sets it.
		/// </summary>
		[PrimaryKeyAttribute]
		[ColumnAttribute("IDTIPOORIGEMCLIENTEOPORTUNIDADE")]
		public long Idtipoorigemclienteoportunidade { get; set; } = -1;

		[ColumnAttribute("DESCRICAO")]
		public string Descricao { get; set; }

		[ColumnAttribute("ATIVO")]
		public bool Ativo { get; set; }

		[ColumnAttribute("CLIENTE")]
		public bool Cliente { get; set; }

		[ColumnAttribute("OPORTUNIDADE")]
		public bool Oportunidade { get; set; }

		public override string ToString()
		{
			return Descricao;
		}
	}
}
