/*
 * Holds a flat sales-order record for reading. It covers the order header, customer, billing and
 * delivery locations, issuing store, seller, one product with its quantity and prices, payment
 * condition and crop, each under a named column. Header and product fields share one record, so
 * header values can repeat across records that describe different products of the same order.
 * Dates are mostly kept as text, and amounts are non-nullable decimals.
 */
using SQLite;
using System;

namespace com.pelnedex.crm.domain.pedido
{
    public class PedidoDeVenda
    {
        /// <summary>
        /// Carries no PrimaryKey attribute, so several records can share one IDPedido.
        /// </summary>
        [Column("IDPEDIDO")]
        public long IDPedido { get; set; }
        [Column("CODIGO")]
        public String codigo { get; set; }
        [Column("NUMEROMATRICULA_CLIENTE")]
        public String numeroMatricula_Cliente { get; set; }
        [Column("CLIENTE")]
        public String cliente { get; set; }
        /// <summary>
        /// DATA_VENCIMENTO and DATA_EMISSAO are strings, so they come back as the stored text with
        /// no date parsing. Only DataPrevisaoEntrega below is a DateTime?.
        /// </summary>
        [Column("DATA_VENCIMENTO")]
        public String dataVencimento { get; set; }
        /// <summary>
        /// Due dates arrive as one string, not as a list of installments like
        /// Pedido.listPedidoVencimento.
        /// </summary>
        [Column("VENCIMENTOS")]
        public String vencimentos { get; set; }
        [Column("UNIDADE_MEDIDA_TROCA")]
        public String unidadeMedidaTroca { get; set; }
        [Column("DESCRICAO_CAMPANHA_TROCA")]
        public String descricaoCampanhaTroca { get; set; }
        [Column("NUMERO_LOCAL")]
        public String numeroLocal { get; set; }
        [Column("DESCRICAO_LOCAL")]
        public String descricaoLocal { get; set; }
        [Column("ENDERECO_ENTREGA")]
        public String enderecoEntrega { get; set; }
        [Column("MUNICIPIO_ENTREGA")]
        public String municipioEntrega { get; set; }
        [Column("UF_ENTREGA")]
        public String ufEntrega { get; set; }
        [Column("DESCRICAO_LOCALFATURAMENTO")]
        public String descricaoLocalFaturamento { get; set; }
        [Column("ENDERECO_FATURAMENTO")]
        public String enderecoFaturamento { get; set; }
        [Column("MUNICIPIO_FATURAMENTO")]
        public String municipioFaturamento { get; set; }
        [Column("UF_FATURAMENTO")]
        public String ufFaturamento { get; set; }
        [Column("NUMERO_LOCALFATURAMENTO")]
        public String numeroLocalFaturamento { get; set; }
        [Column("DATA_EMISSAO")]
        public String dataEmissao { get; set; }
        [Column("LOJA_EMITENTE")]
        public String lojaEmitente { get; set; }
        [Column("COD_LOJA_EMITENTE")]
        public String codLojaEmitente { get; set; }
        [Column("COD_VENDEDOR")]
        public String codVendedor { get; set; }
        [Column("VENDEDOR")]
        public String vendedor { get; set; }
        /// <summary>
        /// COD_PRODUTO and CODIGO_PRODUTO are two distinct columns, and both are kept.
        /// </summary>
        [Column("COD_PRODUTO")]
        public String codProduto { get; set; }
        [Column("CODIGO_PRODUTO")]
        public String codigoProduto { get; set; }
        [Column("PRODUTO")]
        public String produto { get; set; }
        /// <summary>
        /// Nullable, unlike IDPedido, so a record need not carry a product id.
        /// </summary>
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("EMBALAGEM")]
        public String embalagem { get; set; }
        /// <summary>
        /// Quantity, totals, percentage and prices are plain decimals, so none of them can hold
        /// null.
        /// </summary>
        [Column("QUANTIDADE")]
        public decimal quantidade { get; set; }        
        [Column("TOTALCOMERCIAL")]
        public decimal totalComercial { get; set; }        
        [Column("PERCENTUALTROCA")]
        public decimal percentualTroca { get; set; }        
        [Column("PRECO_UNITARIO")]
        public decimal precoUnitario { get; set; }        
        [Column("PRECO_TOTAL")]
        public decimal precoTotal { get; set; }        
        [Column("COD_CONDICAODEPAGAMENTO")]
        public String codCondicaoDePagamento { get; set; }
        [Column("CONDICAODEPAGAMENTO")]
        public String condicaoDePagamento { get; set; }
        [Column("CULTURA")]
        public String cultura { get; set; }
        /// <summary>
        /// valorTotal is its own column; nothing in this class sums precoTotal into it.
        /// </summary>
        [Column("VALOR_TOTAL")]
        public decimal valorTotal { get; set; }        
        [Column("OBSERVACAO")]
        public String observacao { get; set; }
        [Column("VALORUNDCOMERCIAL")]
        public decimal valorUndComercial { get; set; }
        [Column("DATAPREVISAOENTREGA")]
        public DateTime? DataPrevisaoEntrega { get; set; }
        [Column("TIPODEVENDADESCRICAO")]
        public String TipoDeVendaDescricao { get; set; }
        [Column("TIPODEORDEMDESCRICAO")]
        public String TipoDeOrdemDescricao { get; set; }
        /// <summary>
        /// Typed as a string, although the other id fields in this record are numeric.
        /// </summary>
        [Column("IDCLASSEDEPRODUTO")]
        public String IDClasseDeProduto { get; set; }
    }
}
