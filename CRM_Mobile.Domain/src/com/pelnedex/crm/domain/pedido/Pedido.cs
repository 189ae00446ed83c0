/*
 * Holds one sales order as a sqlite-net row. Ids of related records sit beside denormalized
 * descriptions of billing and delivery locations, payment condition, billing document and
 * negotiation type, along with status flags and totals. The main ids (order, visit, branch,
 * partner, seller, locations, billing document, payment condition, negotiation type) start at -1.
 * novo and deveRemontarFreteVencimentos start true, so a freshly built order is flagged as new
 * before anything else touches it. Scalar properties without a Column attribute are matched by
 * their own names.
 */
using SQLite;
using System;
using System.Collections.Generic;

namespace com.pelnedex.crm.domain.pedido
{
    public class Pedido
    {
        /// <summary>
        /// Primary key. Every new Pedido starts at -1 here, so an id must be assigned before a
        /// second new order is inserted, or both would claim the same key.
        /// </summary>
        [PrimaryKey]
        [Column("IDPEDIDO")]
        public long idPedido { get; set; } = -1;
        [Column("IDATENDIMENTO")]
        public long idAtendimento { get; set; } = -1;
        [Column("IDFILIAL")]
        public long idFilial { get; set; } = -1;
        [Column("IDPARCEIRO")]
        public long idParceiro { get; set; } = -1;
        /// <summary>
        /// Has no Column attribute, unlike its neighbours, so sqlite-net uses the name idVendedor
        /// itself.
        /// </summary>
        public long idVendedor { get; set; } = -1;
        [Column("IDLOCALFATURAMENTO")]
        public long idLocalFaturamento { get; set; } = -1;
        [Column("IDLOCALENTREGA")]
        public long idLocalEntrega { get; set; } = -1;
        [Column("IDTIPODOCUMENTOCOBRANCA")]
        public long idTipoDocumentoCobranca { get; set; } = -1;
        [Column("IDCONDICAODEPAGAMENTO")]
        public long idCondicaoPagamento { get; set; } = -1;
        [Column("IDTIPONEGOCIACAO")]
        public long idTipoNegociacao { get; set; } = -1;
        /// <summary>
        /// Nullable with no initializer, so an order without a crop year holds null here, whereas
        /// the ids above use -1.
        /// </summary>
        [Column("IDSAFRA")]
        public long? idSafra { get; set; }
        [Column("CODIGO")]
        public String codigo { get; set; }
        /// <summary>
        /// The partner name is read from the generic NOME column.
        /// </summary>
        [Column("NOME")]
        public String parceiro_nome { get; set; }
        [Column("STATUS")]
        public String status { get; set; }
        [Column("STATUSERP")]
        public String statuserp { get; set; }
        /// <summary>
        /// integrado and expedido are decimal? rather than bool, so they can hold null as well as
        /// numeric values.
        /// </summary>
        [Column("INTEGRADO")]
        public decimal? integrado { get; set; }
        [Column("BLOQUEADO")]
        public bool bloqueado { get; set; }
        [Column("APROVADO")]
        public bool aprovado { get; set; }
        [Column("FINALIZADO")]
        public bool finalizado { get; set; }
        [Column("EXPEDIDO")]
        public decimal? expedido { get; set; }
        /// <summary>
        /// cancelado, atendido and parcialmenteAtendido are bool?, so null, true and false are
        /// three distinct states. A test for == true treats null like false.
        /// </summary>
        [Column("CANCELADO")]
        public bool? cancelado { get; set; }
        [Column("ATENDIDO")]
        public bool? atendido { get; set; }
        [Column("PARCIALMENTEATENDIDO")]
        public bool? parcialmenteAtendido { get; set; }
        [Column("SINCRONIZADO")]
        public bool sincronizado { get; set; }
        [Column("VENCIMENTONOFATURAMENTO")]
        public bool vencimentoNoFaturamento { get; set; }
        [Column("FRETECIF")]
        public bool freteCif { get; set; }
        [Column("DATAENTREGA")]
        public DateTime? dataEntrega { get; set; }
        [Column("DATACADASTRO")]
        public DateTime dataCadastro { get; set; }
        [Column("LOCALFATURAMENTODESCRICAO")]
        public String localFat_descricao { get; set; }
        [Column("LOCALFATURAMENTOENDERECO")]
        public String localFat_endereco { get; set; }
        [Column("LOCALFATURAMENTOCIDADE")]
        public String localFat_cidade { get; set; }
        [Column("LOCALFATURAMENTOUFSIGLA")]
        public String localFat_siglaUF { get; set; }
        [Column("IDPEDIDOPARCEIROENTREGA")]
        public long? idPedidoParceiroEntrega { get; set; }
        [Column("IDPARCEIROENTREGA")]
        public long? idParceiroEntrega { get; set; }
        [Column("PARCEIROENTREGA")]
        public String parceiroEntrega { get; set; }
        [Column("LOCALENTREGADESCRICAO")]
        public String localEntrega_descricao { get; set; }
        [Column("LOCALENTREGAENDERECO")]
        public String localEntrega_endereco { get; set; }
        [Column("LOCALENTREGACIDADE")]
        public String localEntrega_cidade { get; set; }
        [Column("LOCALENTREGAUFSIGLA")]
        public String localEntrega_siglaUF { get; set; }
        [Column("TIPODOCUMENTOCOBRANCADESCRICAO")]
        public String tipoDocCob_descricao { get; set; }
        [Column("CONDICAODEPAGAMENTODESCRICAO")]
        public String condPag_descricao { get; set; }
        /// <summary>
        /// Copied payment-condition data. condPag_idTipoDocumentoCobranca is decimal? while
        /// idTipoDocumentoCobranca is long, so comparing them needs a conversion, e.g. 5m against
        /// 5L.
        /// </summary>
        [Column("DOCUMENTOCOBRANCAFIXO")]
        public bool condPag_documentoCobrancaFixo { get; set; }
        [Column("CPIDTIPODOCUMENTOCOBRANCA")]
        public decimal? condPag_idTipoDocumentoCobranca { get; set; }
        [Column("TIPONEGOCIACAODESCRICAO")]
        public String tipoNegociacao_descricao { get; set; }
        /// <summary>
        /// Obsolete makes each use raise a compiler warning, but the DESCONTOPONTUALIDADE mapping
        /// stays. pontualidadeDesconto below is a separate bool column.
        /// </summary>
        [Column("DESCONTOPONTUALIDADE"), Obsolete]
        public decimal? descontoPontualidade { get; set; }
        [Column("OBSERVACAO")]
        public String observacao { get; set; }
        [Column("ORDEMDECOMPRA")]
        public string ordemDeCompra { get; set; }
        [Column("ASSINATURA")]
        public byte[] assinatura { get; set; }
        [Column("VALORTOTAL")]
        public decimal? valorTotal { get; set; }
        [Column("PESOTOTAL")]
        public decimal? pesoTotal { get; set; }
        [Column("SAFRADESCRICAO")]
        public String safra_descricao { get; set; }
        [Column("PEDIDO_VENCIMENTO")]
        public String pedido_vencimento { get; set; }
        public String pedido_frete { get; set; }
        public String pedidoAtendido_numeroNotaFiscal { get; set; }
        [Column("REGRABLOQUEIO")]
        public String regraBloqueio { get; set; }
        [Column("ORDEMDECARREGAMENTO")]
        public decimal? ordemDeCarregamento { get; set; }
        /// <summary>
        /// quantidadeDeItens reads the QUANTTOTAL column; the property and column names differ.
        /// </summary>
        [Column("QUANTTOTAL")]
        public decimal quantidadeDeItens { get; set; }
        [Column("PONTUALIDADEDESCONTO")]
        public bool pontualidadeDesconto { get; set; }
        /// <summary>
        /// Non-nullable with no Column attribute, so it is zero until assigned.
        /// </summary>
        public Decimal valorSemDesconto { get; set; }
        [Column("ENTREGARETIRADA")]
        public String entregaRetirada { get; set; }
        /// <summary>
        /// None of the three lists is initialized, so each is null until assigned. Code walking
        /// items, freight or installments must set them first.
        /// </summary>
        public List<ItemPedido> listItemPedido { get; set; }
        public List<PedidoFrete> listPedidoFrete { get; set; }
        public List<PedidoVencimento> listPedidoVencimento { get; set; }
        /// <summary>
        /// Visit type, start time and GPS readings are carried on the order in properties without
        /// Column attributes.
        /// </summary>
        public long? idTipoAtendimento { get; set; }
        public DateTime dataInicioAtendimento { get; set; }
        public String latitudeAtendimento { get; set; }
        public String longitudeAtendimento { get; set; }
        public String altitudeAtendimento { get; set; }
        public String statusgpsAtendimento { get; set; }
        /// <summary>
        /// A fresh order starts with novo true and alterado and excluido false until code changes
        /// them.
        /// </summary>
        public bool novo { get; set; } = true;
        public bool alterado { get; set; }
        public bool excluido { get; set; }
        public bool repetindoPedido { get; set; }
        /// <summary>
        /// Starts true, unlike the other flags in this group.
        /// </summary>
        public bool deveRemontarFreteVencimentos { get; set; } = true;
        public bool pedidoBloqueado { get; set; }
        public bool obrigaObservacao { get; set; }
        public bool multiSelecaoPedido { get; set; }
        public bool check { get; set; }
        public string ultimaConsultaItem { get; set; }
        [Column("NAOAPLICARJUROS")]
        public bool naoAplicarJuros { get; set; }
        [Column("FEIRA")]
        public decimal? feira { get; set; }
        [Column("COMMODITEVALORCOMPRA")]
        public decimal? commoditevalorcompra { get; set; }
        [Column("COMMODITEVALORVENDA")]
        public decimal? commoditevalorvenda { get; set; }
        [Column("COMMODITEVALORFRETE")]
        public decimal? commoditevalorfrete { get; set; }
        [Column("COMMODITECONTRATO")]
        public string commoditecontrato { get; set; }
        [Column("COMMODITECULTURA")]
        public string commoditecultura { get; set; }
        [Column("IDSOCIO")]
        public long? idSocio { get; set; }
        /// <summary>
        /// troca and OcultarValoresSimulacaoTroca map columns. The three properties below carry no
        /// Column attribute.
        /// </summary>
        [Column("TROCA")]
        public Boolean troca { get; set; }
        [Column("OCULTARVALORESSIMULACAOTROCA")]
        public Boolean OcultarValoresSimulacaoTroca { get; set; }

        public Decimal? DistanciaEntrega { get; set; }

        public DateTime? DataFinalizado { get; set; }
        public DateTime? DataExportado { get; set; }
    }
}
