/*
 * Maps one language row keyed by IdIdioma, with description, active flag and ERP key; ToString
 * returns Descricao, or null if none is set.
 */
using SQLite;

namespace com.pelnedex.crm.domain.idioma
{
	public class Idioma
	{
		[PrimaryKeyAttribute]
		[ColumnAttribute("IDIDIOMA")]
		public long IdIdioma { get; set; }

		[ColumnAttribute("DESCRICAO")]
		public string Descricao { get; set; }

		[ColumnAttribute("ATIVO")]
		public bool Ativo { get; set; }

        [ColumnAttribute("CHAVEERP")]
        public string chaveErp { get; set; }

        public override string ToString()
        {
            return Descricao;
        }
	}
}
