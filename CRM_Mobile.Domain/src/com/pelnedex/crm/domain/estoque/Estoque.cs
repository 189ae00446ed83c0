/*
 * Maps a stock row for one product and branch: quantity, display flag, update date, payment
 * condition with due date and interest, and the TRF and PROPRIODISPONIVEL amounts.
 */
using System;
using SQLite;
using System.Linq.Expressions;

namespace com.pelnedex.crm.domain.estoque
{
	public class Estoque
	{
		/// <summary>
		/// The stock id is text, not a number like the other ids.
		/// </summary>
		[Column("IDESTOQUE")]
		public string idEstoque { get; set; }
	
		[Column("FILIAL")]
		public string filial_descricao { get; set; }
	
		[Column("QUANTIDADE")]
		public decimal? quantidade { get; set; }
	
		[Column("EXIBIRESTOQUE")]
		public bool exibirestoque { get; set; }
	
		[Column("IDFILIAL")]
		public long idFilial { get; set; }
	
		[Column("DESCRICAO")]
		public string descricao { get; set; }
	
		[Column("IDPRODUTO")]
		public long idProduto { get; set; }
	
		[Column("DATAHORAATUALIZACAO")]
		public DateTime? dataHoraAtualizacao { get; set; }
		
		[Column("DATA")]
		public DateTime? data { get; set; }
		
		[Column("IDCONDICAODEPAGAMENTO")]
		public long? idCondicaoDePagamento { get; set; }
		
		[Column("CONDICAODEPAGAMENTODESCRICAO")]
		public string condicaoDePagamento_descricao { get; set; }
		
		[Column("TRF")]
		public decimal? vendasTradicaoFutura { get; set; }
		
		[Column("PROPRIODISPONIVEL")]
		public decimal? proprioDisponivel { get; set; }
		
		[Column("PERCENTUALJUROS")]
		public decimal? percentualjuros {get; set;}
		
		[Column("DATAVENCIMENTO")]
		public DateTime? datavencimento {get; set;}
	
		/// <summary>
		/// Builds three lines. For branch A, quantity 10 and no date it returns "Filial: A",
		/// "Estoque: 10" and an empty "Data:" line.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("Filial: {0}\nEstoque: {1}\nData: {2}", filial_descricao, quantidade, dataHoraAtualizacao);
		}
	}
}
