/*
 * Maps each row of a delivered-load query through SQLite Column attributes. Nullable date and
 * decimal properties read missing values as null, while IDParceiro always needs a value.
 */
using System;
using SQLite;

namespace com.pelnedex.arquitetura.repository.consultacargaentregue
{
	public class Carga
	{
		public Carga()
		{

		}

		[Column("DATARECEBIMENTO")]
		public DateTime? DataRecebimento { get; set; }

		/// <summary>
		/// The receipt time is held as text, separate from DataRecebimento.
		/// </summary>
		[Column("HORARECEBIMENTO")]
		public string HoraRecebimento { get; set; }

		[Column("QUANTIDADELIQUIDA")]
		public decimal? QuantidadeLiquida { get; set; }

		[Column("SIGLA")]
		public string Sigla { get; set; }

		[Column("IMPUREZA")]
		public decimal? Impureza { get; set; }

		[Column("UMIDADE")]
		public decimal? Umidade { get; set; }

		[Column("OUTROS")]
		public decimal? Outros { get; set; }

		[Column("PH")]
		public decimal? PH { get; set; }

		[Column("FILIAL")]
		public string Filial { get; set; }

		[Column("SAFRA")]
		public string Safra { get; set; }

		[Column("IDPARCEIRO")]
		public long IDParceiro { get; set; }
	}
}
