/*
 * Maps one ImpostoTroca row linking a federative unit and a cultura to four nullable decimal
 * values, an active value and a modality id.
 */
using SQLite;

namespace com.pelnedex.crm.domain.impostotroca
{
	public class ImpostoTroca
	{
		[ColumnAttribute("IDIMPOSTOTROCA")]
		public long idImpostoTroca { get; set; }
		[ColumnAttribute("IDUNIDADEFEDERATIVA")]
		public long idUnidadeFederativa { get; set; }
		[ColumnAttribute("UNIDADEFEDERATIVA")]
		public string unidadeFederativa { get; set; }
		[ColumnAttribute("IDCULTURA")]
		public long idCultura { get; set; }
		[ColumnAttribute("CULTURA")]
		public string cultura { get; set; }
		/// <summary>
		/// facs, fetHab, funRural and senar are nullable, so a NULL column reads as null rather
		/// than 0.
		/// </summary>
		[ColumnAttribute("FACS")]
		public decimal? facs { get; set; }
		[ColumnAttribute("FETHAB")]
		public decimal? fetHab { get; set; }
		[ColumnAttribute("FUNRURAL")]
		public decimal? funRural { get; set; }
		[ColumnAttribute("SENAR")]
		public decimal? senar { get; set; }
		[ColumnAttribute("ATIVO")]
		public decimal ativo { get; set; }
		/// <summary>
		/// Named modalidade but mapped to the IDMODALIDADE column.
		/// </summary>
		[ColumnAttribute("IDMODALIDADE")]
		public int? modalidade { get; set; }

		public ImpostoTroca () {}
    }
}
