/*
 * Maps a Lei do Bem share of a trip expense, tied to the expense, a partner and a service, with a
 * percentage and a value. Parceiro, Servico and DataServico have no Column attribute and map by
 * their own names.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.despesaviagem
{
	public class LeiDoBemDespesaViagem
	{
		[PrimaryKey]
		[Column("IDDESPESALEIDOBEM")]
		public long IDDespesaLeiDoBem { get; set; }
		[Column("IDDESPESAVIAGEM")]
		public long IDDespesaViagem { get; set; }
		[Column("IDPARCEIRO")]
		public long IDParceiro { get; set; }
		[Column("IDSERVICOATENDIMENTO")]
		public long IDServicoAtendimento { get; set; }
		[Column("PERCENTUAL")]
		public Decimal Percentual { get; set; }
		[Column("VALOR")]
		public Decimal Valor { get; set; }
		public bool alterado { get; set; }
		public bool novo { get; set; }
		public bool excluido { get; set; }
		public String Parceiro { get; set; }
		public String Servico { get; set; }
		public DateTime DataServico { get; set; }
	}
}
