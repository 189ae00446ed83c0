/*
 * Row types that sqlite-net fills from query results, binding each property to the result column
 * named in its [Column] attribute. ItemPedidoMultiSelecao holds one selected product line with its
 * price table, delivery, payment, financing, stock and order-type data. ResumoGerarPedido pairs a
 * payment condition and a delivery place with a value and a quantity. ItemCarrinho is a flattened
 * cart line of display texts, amounts and ids. Properties marked [Ignore] take no part in the
 * mapping and are filled only by code that sets them. The copy constructor duplicates a line so
 * that one copy can be edited without changing the other.
 */
using System;
using System.Collections.Generic;
using SQLite;
using com.pelnedex.crm.domain.classeproduto;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.filial;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.condicaopagamento;
using Newtonsoft.Json;

namespace com.pelnedex.crm.domain.pedido
{
    public class ItemPedidoMultiSelecao
    {
        /// <summary>
        /// Parameterless constructor that sqlite-net needs to create an instance before it sets the
        /// mapped properties one column at a time.
        /// </summary>
        public ItemPedidoMultiSelecao() { }
        /// <summary>
        /// Copies the order, delivery, price-table item, payment, financing, packaging-id and
        /// order-type fields of another item. Every copied member is a number, bool, date or
        /// string, so a later edit to either object does not reach the other. Members not assigned
        /// here keep their defaults in the new object: every member declared before
        /// idPedidoMultiSelecao except idItemPedidoMultiSelecao, the price limits and premiums, the
        /// address fields, bloqueado, idFiliaisEstoqueVencido, Embalagem, TipoDocumentoCobranca,
        /// the payment-type pair and both lists. A null argument throws NullReferenceException at
        /// the first read.
        /// </summary>
        public ItemPedidoMultiSelecao(ItemPedidoMultiSelecao itemPedidoMultiSelecao) {
            this.idItemPedidoMultiSelecao = itemPedidoMultiSelecao.idItemPedidoMultiSelecao;
            this.idPedidoMultiSelecao = itemPedidoMultiSelecao.idPedidoMultiSelecao;
            this.idClasseProduto = itemPedidoMultiSelecao.idClasseProduto;
            this.descricaoClasseDeProduto = itemPedidoMultiSelecao.descricaoClasseDeProduto;
            this.idProduto = itemPedidoMultiSelecao.idProduto;
            this.codigoProduto = itemPedidoMultiSelecao.codigoProduto;
            this.idSafra = itemPedidoMultiSelecao.idSafra;
            this.idFilialEntrega = itemPedidoMultiSelecao.idFilialEntrega;
            this.idTabelaDePreco = itemPedidoMultiSelecao.idTabelaDePreco;
            this.idLocalEntrega = itemPedidoMultiSelecao.idLocalEntrega;
            this.idParceiroEntrega = itemPedidoMultiSelecao.idParceiroEntrega;
            this.valorLiquidoUnitario = itemPedidoMultiSelecao.valorLiquidoUnitario;
            this.quantidade = itemPedidoMultiSelecao.quantidade;
            this.dataEntrega = itemPedidoMultiSelecao.dataEntrega;
            this.dataEntregaMesAno = itemPedidoMultiSelecao.dataEntregaMesAno;
            this.quinzena = itemPedidoMultiSelecao.quinzena;
            this.observacao = itemPedidoMultiSelecao.observacao;
            this.valorDesconto = itemPedidoMultiSelecao.valorDesconto;
            this.percentualDesconto = itemPedidoMultiSelecao.percentualDesconto;
            this.descricao = itemPedidoMultiSelecao.descricao;
            this.descricaoLocalEntrega = itemPedidoMultiSelecao.descricaoLocalEntrega;
            this.descricaoSafra = itemPedidoMultiSelecao.descricaoSafra;
            this.descricaoFilialEntrega = itemPedidoMultiSelecao.descricaoFilialEntrega;
            this.idCondicao = itemPedidoMultiSelecao.idCondicao;
            this.idItemTabelaDePreco = itemPedidoMultiSelecao.idItemTabelaDePreco;
            this.descricaoItemTabelaPreco = itemPedidoMultiSelecao.descricaoItemTabelaPreco;
            this.valorItemTabelaPreco = itemPedidoMultiSelecao.valorItemTabelaPreco;
            this.quantidadeItensTabelaPreco = itemPedidoMultiSelecao.quantidadeItensTabelaPreco;
            this.idCondicaoDePagamento = itemPedidoMultiSelecao.idCondicaoDePagamento;
            this.descricaoCondicaoDePagamento = itemPedidoMultiSelecao.descricaoCondicaoDePagamento;
            this.total = itemPedidoMultiSelecao.total;
            this.quantidadeFracaoProduto = itemPedidoMultiSelecao.quantidadeFracaoProduto;
            this.diasDeVencimento = itemPedidoMultiSelecao.diasDeVencimento;
            this.percentualDescontoFornecedor = itemPedidoMultiSelecao.percentualDescontoFornecedor;
            this.percentualDescontoAdicional = itemPedidoMultiSelecao.percentualDescontoAdicional;
            this.percentualFinanciamento  = itemPedidoMultiSelecao.percentualFinanciamento;
            this.financiado = itemPedidoMultiSelecao.financiado;
            this.percentualTroca = itemPedidoMultiSelecao.percentualTroca;
            this.troca = itemPedidoMultiSelecao.troca;
            this.quantidadeEstoque = itemPedidoMultiSelecao.quantidadeEstoque;
            this.idBancoCooperativa = itemPedidoMultiSelecao.idBancoCooperativa;
            this.idCodigoBancoCooperativa = itemPedidoMultiSelecao.idCodigoBancoCooperativa;
            this.financiamentoObrigatorioCondicaoDePagamento = itemPedidoMultiSelecao.financiamentoObrigatorioCondicaoDePagamento;
            this.idModalidadeFinanciamento = itemPedidoMultiSelecao.idModalidadeFinanciamento;
            this.descricaoModalidadeFinanciamento = itemPedidoMultiSelecao.descricaoModalidadeFinanciamento;
            this.ValorPostergacaoUnitario = itemPedidoMultiSelecao.ValorPostergacaoUnitario;
            this.ValorFreteUnitario = itemPedidoMultiSelecao.ValorFreteUnitario;
            this.TaxaPostergacao = itemPedidoMultiSelecao.TaxaPostergacao;
            this.TipoDeOrdem = itemPedidoMultiSelecao.TipoDeOrdem;
            this.IDEmbalagem = itemPedidoMultiSelecao.IDEmbalagem;
            this.IDTipoDocumentoCobranca = itemPedidoMultiSelecao.IDTipoDocumentoCobranca;
            this.TipoDeEntrega = itemPedidoMultiSelecao.TipoDeEntrega;
            this.Roteiro = itemPedidoMultiSelecao.Roteiro;
            this.Contato = itemPedidoMultiSelecao.Contato;
            this.DataPrevisaoEntrega = itemPedidoMultiSelecao.DataPrevisaoEntrega;
            this.IDTipoDeVenda = itemPedidoMultiSelecao.IDTipoDeVenda;
            this.descricaoTipoDeVenda = itemPedidoMultiSelecao.descricaoTipoDeVenda;
            this.IDTipoDeOrdem = itemPedidoMultiSelecao.IDTipoDeOrdem;
            this.descricaoTipoDeOrdem = itemPedidoMultiSelecao.descricaoTipoDeOrdem;
            this.numeroDoProjeto = itemPedidoMultiSelecao.numeroDoProjeto;
            this.IDTipoDeProfissional = itemPedidoMultiSelecao.IDTipoDeProfissional;
            this.descricaoTipoDeProfissional = itemPedidoMultiSelecao.descricaoTipoDeProfissional;
            this.nomeDoProfissional = itemPedidoMultiSelecao.nomeDoProfissional;

            this.receituarioAgronomico = itemPedidoMultiSelecao.receituarioAgronomico;

        }
        /// <summary>
        /// Item row identifier. The copy constructor carries it over, so a copy points at the same
        /// stored row until this value is changed.
        /// </summary>
        [Column("IDITEMPEDIDOMULTISELECAO")]
        public long idItemPedidoMultiSelecao { get; set; }
        /// <summary>
        /// Row number of the product search the item came from (read from the search's reader).
        /// </summary>
        [Ignore]
        public int ID { get; set; }
        /// <summary>
        /// Product of a class-total row (its valorTotalIPI holds the last priced item's total).
        /// </summary>
        [Ignore]
        public Produto produto { get; set; }
        /// <summary>
        /// descricaoProduto holds the product text from DESCRICAOPRODUTO. descricao, bound to
        /// DESCRICAO, is a separate column, and it is the one ToString returns.
        /// </summary>
        [Column("DESCRICAOPRODUTO")]
        public string descricaoProduto { get; set; }
        [Column("MARCAPRODUTO")]
        public string marcaProduto { get; set; }
        [Column("CATEGORIAPRODUTO")]
        public string categoriaProduto { get; set; }
        /// <summary>
        /// Both weights are nullable, so a NULL column reads as null rather than 0.
        /// </summary>
        [Column("PESOBRUTOLITRAGEMPRODUTO")]
        public decimal? pesoBrutoLitragemProdutoDecimal { get; set; }
        [Column("PESOLIQUIDOPRODUTO")]
        public decimal? pesoLiquidoProdutoDecimal { get; set; }
        [Column("IPPPRODUTO")]
        public string ippProduto { get; set; }
        [Column("OBSERVACAOIPPPRODUTO")]
        public string observacaoIppProduto { get; set; }
        [Column("CODIGOBARRASPRODUTO")]
        public string codigoBarrasProduto { get; set; }
        [Column("DESCRICAOUNIDADE")]
        public string descricaoUnidade { get; set; }
        [Column("CODIGOUNIDADE")]
        public string codigoUnidade { get; set; }
        [Column("OBSERVACAOITEMTABELADEPRECO")]
        public string observacaoItemTabelaDePreco { get; set; }
        /// <summary>
        /// Nullable pair of id and description. The id is null when the column is NULL.
        /// </summary>
        [Column("IDCONFIGURACAOCOMPRAMINIMAIDEALDOCLIENTE")]
        public long? idConfiguracaoCompraMinimaIdealDoCliente { get; set; }
        [Column("DESCRICAOCONFIGURACAOCOMPRAMINIMAIDEALDOCLIENTE")]
        public string descricaoConfiguracaoCompraMinimaIdealDoCliente { get; set; }
        [Column("IDDESCONTOPROGRESSIVO")]
        public long? idDescontoProgressivo { get; set; }
        /// <summary>
        /// Binds DESCRICAOTABELADEPRECO. This differs from descricaoItemTabelaPreco, which binds
        /// DESCRICAOTABELAPRECO, so a query has to supply each name separately to fill both.
        /// </summary>
        [Column("DESCRICAOTABELADEPRECO")]
        public string descricaoTabelaDePreco { get; set; }
        /// <summary>
        /// Week the item's price row is valid for; the product search keeps the rows whose week
        /// holds the visit date.
        /// </summary>
        [Column("DATAINICIALSEMANA")]
        public DateTime? dataInicialSemana { get; set; }
        [Column("DATAFINALSEMANA")]
        public DateTime? dataFinalSemana { get; set; }
        [Column("IDPEDIDOMULTISELECAO")]
        public long idPedidoMultiSelecao { get; set; }
        [Column("IDCLASSEPRODUTO")]
        public long idClasseProduto { get; set; }
        [Column("IDPRODUTO")]
        public long idProduto { get; set; }
        [Column("CODIGOPRODUTO")]
        public string codigoProduto { get; set; }
        /// <summary>
        /// idSafra and idTabelaDePreco are nullable. idFilialEntrega, idLocalEntrega and
        /// idParceiroEntrega below are plain long.
        /// </summary>
        [Column("IDSAFRA")]
        public long? idSafra { get; set; }
        [Column("IDFILIALENTREGA")]
        public long idFilialEntrega { get; set; }
        [Column("IDTABELADEPRECO")]
        public long? idTabelaDePreco { get; set; }
        /// <summary>
        /// All five price-table values are nullable, so a table with no maximum, minimum, premium
        /// or discount cap reads as null instead of 0.
        /// </summary>
        [Column("PRECOMAXIMOTABELADEPRECO")]
        public decimal? precoMaximoTabelaDePreco { get; set; }
        [Column("PRECOMINIMOTABELADEPRECO")]
        public decimal? precoMinimoTabelaDePreco { get; set; }
        [Column("VALORPREMIACAOTABELADEPRECO")]
        public decimal? valorPremiacaoTabelaDePreco { get; set; }
        [Column("PERCENTUALPREMIACAOTABELADEPRECO")]
        public decimal? percentualPremiacaoTabelaDePreco { get; set; }
        [Column("DESCONTOMAXIMOTABELADEPRECO")]
        public decimal? descontoMaximoTabelaDePreco { get; set; }
        [Column("IDLOCALENTREGA")]
        public long idLocalEntrega { get; set; }
        [Column("IDPARCEIROENTREGA")]
        public long idParceiroEntrega { get; set; }
        /// <summary>
        /// total is a stored column, and this class does not derive it from quantidade times
        /// valorLiquidoUnitario. For example, raising quantidade from 2 to 3 with a unit value of
        /// 10 leaves total at whatever was last set, such as 20.
        /// </summary>
        [Column("VALORLIQUIDOUNITARIO")]
        public decimal valorLiquidoUnitario { get; set; }
        [Column("QUANTIDADE")]
        public decimal quantidade { get; set; }
        [Column("DATAENTREGA")]
        public DateTime? dataEntrega { get; set; }
        /// <summary>
        /// The delivery month/year text sits beside the dataEntrega date and the quinzena number,
        /// and nothing in this class keeps the three consistent.
        /// </summary>
        [Column("DATAENTREGAMESANO")]
        public string dataEntregaMesAno { get; set; }
        [Column("QUINZENA")]
        public int? quinzena { get; set; }
        [Column("OBSERVACAO")]
        public string observacao { get; set; }
        /// <summary>
        /// valorDesconto and percentualDesconto are independent columns, and neither is computed
        /// from the other here.
        /// </summary>
        [Column("VALORDESCONTO")]
        public decimal valorDesconto { get; set; }
        [Column("PERCENTUALDESCONTO")]
        public decimal percentualDesconto { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }   
        [Column("DESCRICAOLOCALENTREGA")]
        public string descricaoLocalEntrega { get; set; }
        /// <summary>
        /// The address, state abbreviation and city bind ENDERECO, SIGLAUF and CIDADE_DESCRICAO,
        /// names that lack the LocalEntrega suffix the properties carry.
        /// </summary>
        [Column("ENDERECO")]
        public string enderecoLocalEntrega { get; set; }
        [Column("SIGLAUF")]
        public string siglaUFLocalEntrega { get; set; }
        [Column("CIDADE_DESCRICAO")]
        public string cidadeDescricaoLocalEntrega { get; set; }
        [Column("DESCRICAOSAFRA")]
        public string descricaoSafra { get; set; }
        [Column("DESCRICAOFILIALENTREGA")]
        public string descricaoFilialEntrega { get; set; }
        /// <summary>
        /// Has no Column attribute, so sqlite-net binds it under its own name, idCondicao. It is
        /// separate from idCondicaoDePagamento, and the copy constructor copies both.
        /// </summary>
        public long idCondicao { get; set; }
        [Column("IDITEMTABELADEPRECO")]
        public long? idItemTabelaDePreco { get; set; }
        /// <summary>
        /// The price-table item description, price and item count bind the short column names
        /// DESCRICAOTABELAPRECO, PRECOTABELAPRECO and QUANTITENSTAB.
        /// </summary>
        [Column("DESCRICAOTABELAPRECO")]
        public string descricaoItemTabelaPreco { get; set; }
        [Column("PRECOTABELAPRECO")]
        public decimal? valorItemTabelaPreco { get; set; }
        [Column("QUANTITENSTAB")]
        public int? quantidadeItensTabelaPreco { get; set; }
        [Column("IDCONDICAODEPAGAMENTO")]
        public long? idCondicaoDePagamento { get; set; }
        [Column("DESCRICAOCONDICAODEPAGAMENTO")]
        public string descricaoCondicaoDePagamento { get; set; }
        [Column("TOTAL")]
        public decimal total { get; set; }
        [Column("QUANTIDADEFRACAOPRODUTO")]
        public decimal quantidadeFracaoProduto { get; set; }
        [Column("DIASDEVENCIMENTO")]
        public decimal? diasDeVencimento { get; set; }      
        [Column("PERCENTUALDESCONTOFORNECEDOR")]
        public decimal percentualDescontoFornecedor { get; set; }
        [Column("PERCENTUALDESCONTOADICIONAL")]
        public decimal percentualDescontoAdicional { get; set; }
        [Column("PERCENTUALFINANCIAMENTO")]
        public decimal percentualFinanciamento { get; set; }
        [Column("PERCENTUALTROCA")]
        public decimal percentualTroca { get; set; }
        /// <summary>
        /// Read from BLOQUEADO, but an object built by the copy constructor starts with false here.
        /// </summary>
        [Column("BLOQUEADO")]
        public bool bloqueado { get; set; }
        /// <summary>
        /// Nullable, which keeps a missing stock figure apart from a stock of 0.
        /// </summary>
        [Column("QUANTIDADEESTOQUE")]
        public decimal? quantidadeEstoque { get; set; }
        /// <summary>
        /// The financiado and troca flags sit beside percentualFinanciamento and percentualTroca,
        /// and the class does not tie any percentage to its flag.
        /// </summary>
        [Column("FINANCIADO")]
        public bool financiado { get; set; }
        [Column("TROCA")]
        public bool troca { get; set; }
        [Column("DESCRICAOCLASSEDEPRODUTO")]
        public string descricaoClasseDeProduto { get; set; }
        /// <summary>
        /// Kept as the single text value read from the column and not parsed in this class.
        /// </summary>
        [Column("IDFILIAISESTOQUEVENCIDO")]
        public string idFiliaisEstoqueVencido { get; set; }
        [Column("IDBANCOCOOPERATIVA")]
        public long? idBancoCooperativa { get; set; }
        /// <summary>
        /// A string property named idCodigoBancoCooperativa that binds CODIGOBANCOCOOPERATIVA, next
        /// to the numeric idBancoCooperativa.
        /// </summary>
        [Column("CODIGOBANCOCOOPERATIVA")]
        public string idCodigoBancoCooperativa { get; set; }
        [Column("FINANCIAMENTOOBRIGATORIOCONDICAODEPAGAMENTO")]
        public bool financiamentoObrigatorioCondicaoDePagamento { get; set; }
        [Column("IDMODALIDADEFINANCIAMENTO")]
        public long? idModalidadeFinanciamento { get; set; }
        [Column("DESCRICAOMODALIDADEFINANCIAMENTO")]
        public string descricaoModalidadeFinanciamento { get; set; }
        /// <summary>
        /// The unit deferral value, unit freight value and deferral rate are nullable, so an item
        /// without them reads as null rather than 0.
        /// </summary>
        [Column("VALORPOSTERGACAOUNITARIO")]
        public decimal? ValorPostergacaoUnitario { get; set; }
        [Column("VALORFRETEUNITARIO")]
        public decimal? ValorFreteUnitario { get; set; }
        [Column("TAXAPOSTERGACAO")]
        public decimal? TaxaPostergacao { get; set; }
        /// <summary>
        /// TipoDeOrdem is an int code, separate from the IDTipoDeOrdem key and its
        /// descricaoTipoDeOrdem text further down. The copy constructor carries all three.
        /// </summary>
        [Column("TIPODEORDEM")]
        public int? TipoDeOrdem { get; set; }        
        /// <summary>
        /// The packaging and billing-document ids are copied by the copy constructor, while their
        /// text columns EMBALAGEM and TIPODOCUMENTOCOBRANCA are not.
        /// </summary>
        [Column("IDEMBALAGEM")]
        public long? IDEmbalagem { get; set; }        
        [Column("EMBALAGEM")]
        public string Embalagem { get; set; }        
        [Column("IDTIPODOCUMENTOCOBRANCA")]
        public long? IDTipoDocumentoCobranca { get; set; }        
        [Column("TIPODOCUMENTOCOBRANCA")]
        public string TipoDocumentoCobranca { get; set; }        
        [Column("TIPODEENTREGA")]
        public int? TipoDeEntrega { get; set; }
        [Column("ROTEIRO")]
        public string Roteiro { get; set; }        
        [Column("CONTATO")]
        public string Contato { get; set; }
        [Column("IDTIPODEVENDA")]
        public long? IDTipoDeVenda { get; set; }
        [Column("DESCRICAOTIPODEVENDA")]
        public string descricaoTipoDeVenda { get; set; }
        [Column("DATAPREVISAOENTREGA")]
        public DateTime? DataPrevisaoEntrega { get; set; }
        [Column("IDTIPODEORDEM")]
        public long? IDTipoDeOrdem { get; set; }
        [Column("DESCRICAOTIPODEORDEM")]
        public string descricaoTipoDeOrdem { get; set; }
        [Column("NUMERODOPROJETO")]
        public string numeroDoProjeto { get; set; }
        [Column("IDTIPODEPROFISSIONAL")]
        public long? IDTipoDeProfissional { get; set; }
        [Column("DESCRICAOTIPODEPROFISSIONAL")]
        public string descricaoTipoDeProfissional { get; set; }
        [Column("NOMEDOPROFISSIONAL")]
        public string nomeDoProfissional { get; set; }
        [Column("RECEITUARIOAGRONOMICO")]
        public string receituarioAgronomico { get; set; }
        [Column("IDTIPODEPAGAMENTO")]
        public long? IDTipoDePagamento { get; set; }
        [Column("DESCRICAOTIPODEPAGAMENTO")]
        public string descricaoTipoDePagamento { get; set; }
        /// <summary>
        /// Partners under agreement for the item's product, with their conditions in this order.
        /// </summary>
        [Ignore]
        public List<ConveniadasPorProduto> conveniadaPorProdutos { get; set; }

        public List<CondicaoDePagamento> listCondicaoPagamento { get; set; }
        /// <summary>
        /// Returns descricao, so a control that shows the object through ToString displays that
        /// text, or null while descricao is unset.
        /// </summary>
        public override string ToString()
        {
            return descricao;
        }
    }

	/// <summary>
	/// Pairs a payment condition and a delivery place, each with id and description, with a value
	/// and a quantity. observacao has no Column attribute and binds by its property name.
	/// </summary>
	public class ResumoGerarPedido
	{
		[Column("IDCONDICAODEPAGAMENTO")]
		public long idCondicaoDePagamento { get; set; }
        [Column("DESCRICAOCONDICAODEPAGAMENTO")]
        public string descricaoCondicaoDePagamento { get; set; }
        [Column("IDLOCALENTREGA")]
		public long idLocalEntrega { get; set; }
        [Column("DESCRICAOLOCALENTREGA")]
        public string descricaoLocalEntrega { get; set; }
		public string observacao { get; set; }
        [Column("VALOR")]
		public decimal valor { get; set; }
        [Column("QTDE")]
        public decimal qtde { get; set; }
	}

    /// <summary>
    /// A cart line with display texts for the level, description, delivery place, payment condition
    /// and price table, plus quantity, unit value and value. It also holds the ids of the
    /// price-table item, payment condition, delivery place, product and product class. Unlike
    /// ItemPedidoMultiSelecao, all these ids are plain long.
    /// </summary>
    public class ItemCarrinho
    {
        [Column("IDITEMPEDIDOMULTISELECAO")]
        public long idItemPedidoMultiSelecao { get; set; }
        [Column("NIVEL_VERTICAL")]
        public string nivelVertical { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }      
        [Column("DESCRICAOLOCALENTREGA")]
        public string descricaoLocalEntrega { get; set; }
        [Column("QUANTIDADE")]
        public decimal quantidade { get; set; }
        [Column("VALOR_UNITARIO")]
        public decimal valorUnitario { get; set; }
        /// <summary>
        /// valor is read as stored and is not computed from quantidade and valorUnitario.
        /// </summary>
        [Column("VALOR")]
        public decimal valor { get; set; }
        [Column("CONDICAO_PGTO")]
        public string condicaoPagamento { get; set; }
        [Column("TABELA_PRECO")]
        public string tabelaPreco { get; set; }
        [Column("IDITEMTABELADEPRECO")]
        public long idItemTabelaDePreco { get; set; }
        [Column("IDCONDICAODEPAGAMENTO")]
        public long idCondicaoDePagamento { get; set; }
        [Column("IDLOCALENTREGA")]
        public long idLocalEntrega { get; set; }      
        [Column("IDPRODUTO")]
        public long idProduto { get; set; }
        [Column("IDCLASSEPRODUTO")]
        public long idClasseProduto { get; set; }
    }
}
