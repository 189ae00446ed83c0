/*
 * Maps one planned-input row of an input plan, joining product, unit, harvest, property,
 * product-class and seed-calculator columns, and renders it as a multi-line label. ToString reads
 * produto_descricao, propriedade_descricao, the two unit abbreviations, dose, area and
 * numeroUnidades, and CONFIG_MASCARA_NUMERICA decides whether numbers use fixed separators or the
 * current culture. Several fields, such as quantHist, qtdMinima, produto and the edit flags, carry
 * no column attribute.
 */
using System;
using SQLite;
using com.pelnedex.crm.domain.produto;
using System.Globalization;

namespace com.pelnedex.crm.domain.insumoplanejado
{
	public class InsumoPlanejado
	{
		[PrimaryKeyAttribute]
		[ColumnAttribute("IDINSUMOPLANEJADO")]
		public long idInsumoPlanejado { get; set; }
		[ColumnAttribute("IDPLANODEINSUMO")]
		public long idPlanoInsumo { get; set; }
		[ColumnAttribute("IDPRODUTO")]
		public long idProduto { get; set; }
		[ColumnAttribute("PRODUTO")]
		public string produto_descricao { get; set; }
		/// <summary>
		/// dose is stored in the QUANTIDADENECESSARIA column.
		/// </summary>
		[ColumnAttribute("QUANTIDADENECESSARIA")]
		public decimal dose { get; set; }
		[ColumnAttribute("AREA")]
		public decimal area { get; set; }
		[ColumnAttribute("IDPACOTEINSUMOS")]
		public long? idPacoteInsumosPot { get; set; }
		public decimal? quantHist { get; set; }
		[ColumnAttribute("PRODUTO_QUANTIDADEAPRESENTACAO")]
		public decimal? qtdApresentacao { get; set; }
		public decimal? qtdMinima { get; set; }
		[ColumnAttribute("IDUNIDADEDEMEDIDAPADRAO")]
		public long idUnidadeDeMedida { get; set; }
		public long idUnidadeDeMedidaVenda { get; set; }
		[ColumnAttribute("UNIDADEDEMEDIDAPADRAO")]
		public string unidadeDeMedidaPadrao { get; set; }
		[ColumnAttribute("UNIDADEDEMEDIDAVENDA")]
		public string unidadeDeMedidaVenda { get; set; }
		[ColumnAttribute("IDUNIDADEDEMEDIDAAREA")]
		public long idUnidadeDeMedidaArea { get; set; }
		/// <summary>
		/// um_sigla comes from SIGLAQTD and uma_sigla from SIGLA; ToString labels dose as "Dose
		/// (um_sigla/uma_sigla)" and area as "Área (uma_sigla)".
		/// </summary>
		[ColumnAttribute("SIGLAQTD")]
		public string um_sigla { get; set; }
		[ColumnAttribute("SIGLA")]
		public string uma_sigla { get; set; }
		[ColumnAttribute("DATAENTREGA")]
		public DateTime? dataEntrega { get; set; }
		[ColumnAttribute("NUMERODEUNIDADESDOPRODUTO")]
		public decimal? numeroUnidades { get; set; }
		[ColumnAttribute("PRECO")]
		public decimal? valor { get; set; }
		[ColumnAttribute("VALOREMDOLAR")]
		public decimal? valorEmDolar { get; set; }
		[ColumnAttribute("TOTAL")]
		public decimal total { get; set; }
		[ColumnAttribute("VALORTOTAL")]
		public decimal? valor_total { get; set; }
		[ColumnAttribute("PLANOINSUMO_VALORTOTAL")]
		public decimal? planoinsumo_valortotal { get; set; }
		[ColumnAttribute("APROVADO")]
		public bool aprovado { get; set; }
		[ColumnAttribute("IDSAFRA")]
		public long? idSafra { get; set; }
		[ColumnAttribute("SAFRA")]
		public string safra_descricao { get; set; }
		[ColumnAttribute("IDPROPRIEDADE")]
		public long? idPropriedade { get; set; }
		[ColumnAttribute("PROPRIEDADE")]
		public string propriedade_descricao { get; set; }
		[ColumnAttribute("IDVINCULOIMOBILIARIO")]
		public long? idVinculoImobiliario { get; set; }
		[ColumnAttribute("IDCLASSEDEPRODUTO")]
		public long? idClasseProduto { get; set; }
		[ColumnAttribute("DESCRICAO_CLASSEDEPRODUTO")]
		public string classeProduto_descricao { get; set; }
		[ColumnAttribute("QUANTIDADEFRACAO")]
		public decimal? quantFracao { get; set; }
		[ColumnAttribute("IDUNIDADEDEMEDIDAQTD")]
		public long? idUnidadeDeMedidaQtd { get; set; }
		[ColumnAttribute("QUANTIDADERECOMENDADA")]
		public decimal quantidadeRecomendada { get; set; }
		[ColumnAttribute("ESTOQUEARETIRAR")]
		public decimal estoquearetirar { get; set; }
		[ColumnAttribute("ESTOQUENAPROPRIEDADE")]
		public decimal estoquenapropriedade { get; set; }
		[ColumnAttribute("QUANTIDADE")]
		public decimal quantidade { get; set; }
		/// <summary>
		/// These seed-calculator columns use lowercase names, and UtilizaCalculadoraDeSemente is an
		/// int, not a bool.
		/// </summary>
		[ColumnAttribute("utilizacalculadoradesemente")]
		public int UtilizaCalculadoraDeSemente { get; set;}
		[ColumnAttribute("numerodeplantas")]
		public decimal? NumeroDePlantas { get; set; }
		[ColumnAttribute("espacamento")]
		public decimal? Espacamento { get; set; }
		[ColumnAttribute("fatordecorrecao")]
		public decimal? FatorDeCorrecao { get; set; }
		[ColumnAttribute("germinacao")]
		public decimal? Germinacao { get; set; }
		[ColumnAttribute("pesomilsementes")]
		public decimal? PesoMilSementes { get; set; }
		[ColumnAttribute("sementesmetrolinear")]
		public decimal? SementesMetroLinear { get; set; }
		[ColumnAttribute("quantidadesemente")]
		public decimal? QuantidadeSemente { get; set; }
		public decimal? QuantidadeSementeTotal { get; set; }
		/// <summary>
		/// produto has no column attribute; it holds a Produto object beside the flat idProduto and
		/// produto_descricao columns.
		/// </summary>
		public Produto produto { get; set; }
		public bool novo { get; set; }
		public bool excluido { get; set; }
		public bool alterado { get; set; }
		/// <summary>
		/// Only the string "1" switches ToString to the fixed number format; null or any other
		/// value keeps the culture-based output.
		/// </summary>
		public string CONFIG_MASCARA_NUMERICA { get; set; }

		override public string ToString()
		{
			// prop stays empty unless a property description is set, so the Propriedade line
			// appears only when there is one.
			string prop = "";
			if (!string.IsNullOrEmpty(propriedade_descricao))
			{
				prop = string.Format ("\n{0}: {1}", "Propriedade", propriedade_descricao);
			}

			if ("1".Equals(CONFIG_MASCARA_NUMERICA)) 
			{
				// Builds a format with "." as decimal and "," as group separator whatever the
				// device culture; the three-digit setting is overridden by the "n2" specifier
				// below, so values show two decimals, e.g. dose 1234.5 prints "1,234.50".
				NumberFormatInfo nfi = new NumberFormatInfo();
				nfi.CurrencyDecimalSeparator = ".";
				nfi.CurrencyGroupSeparator = ",";
				nfi.CurrencyDecimalDigits = 3;
				nfi.NumberDecimalSeparator = nfi.CurrencyDecimalSeparator;
				nfi.NumberGroupSeparator = nfi.CurrencyGroupSeparator;
				nfi.NumberDecimalDigits = nfi.CurrencyDecimalDigits;
				// A null numeroUnidades passes null, which string.Format writes as an empty string
				// after "Nº de Unidades: ".
				return string.Format ("{0}: {1}{2}\n{3} ({4}/{5}): {6}\n{7} ({5}): {8}\n{9}: {10}", "Produto", produto_descricao, prop, "Dose", 
					um_sigla, uma_sigla, dose.ToString("n2", nfi), "Área", this.area.ToString("n2", nfi),
					"Nº de Unidades", numeroUnidades == null ? null : numeroUnidades.GetValueOrDefault().ToString("n2", nfi));
			}

			// Without the "1" setting, the decimals go through string.Format with the current
			// culture and their own scale, so 1234.5 prints "1234.5" with no grouping, or "1234,5"
			// under a comma-decimal culture.
			return string.Format ("{0}: {1}{2}\n{3} ({4}/{5}): {6}\n{7} ({5}): {8}\n{9}: {10}", "Produto", produto_descricao, prop, "Dose", 
				um_sigla, uma_sigla, dose, "Área", this.area,
				"Nº de Unidades", numeroUnidades);
		}
	}
}
