/*
 * Maps a PedidoVenda header row through sqlite-net. It holds optional ids for atendimento, billing
 * and delivery places, negotiation type, payment condition, price table, safra, cultura and area
 * unit, with text columns for their names. It also holds areas, dates, status strings, a total, a
 * signature and state flags. Eleven bloqueadoPor properties have no Column attribute, and
 * atendimento is excluded with Ignore, so the mapped set is the attributed properties plus those
 * eleven.
 */
namespace com.pelnedex.crm.domain.pedidovenda
{
    using System;

    using com.pelnedex.crm.domain.atendimento;

    using SQLite;

    #region Propriedades

    public class PedidoVenda
    {
        /// <summary>
        /// Set to -1 on construction and replaced when a query selecting IDPEDIDOVENDA fills the
        /// object. ItemPedidoVenda, PedidoVendaAtendido, PedidoVendaBloqueio,
        /// PedidoVendaNegociacaoTroca, PedidoVendaVencimento and RelatorioPedidoVendaCliente carry
        /// the same IDPEDIDOVENDA column.
        /// </summary>
        [Column("IDPEDIDOVENDA")]
        public long idPedidoVenda { get; set; } = -1;

        [Column("IDATENDIMENTO")]
        public long? idAtendimento { get; set; }

        [Column("IDLOCALFATURAMENTO")]
        public long? idLocalFaturamento { get; set; }

        [Column("IDLOCALENTREGA")]
        public long? idLocalEntrega { get; set; }

        [Column("IDTIPONEGOCIACAO")]
        public long? idTipoNegociacao { get; set; }

        [Column("IDCONDICAODEPAGAMENTO")]
        public long? idCondicaoDePagamento { get; set; }

        [Column("IDTABELADEPRECO")]
        public long? idTabelaDePreco { get; set; }

        [Column("IDSAFRA")]
        public long? iDSafra { get; set; }

        [Column("IDCULTURA")]
        public long? iDCultura { get; set; }

        [Column("IDUNIDADEDEMEDIDAAREA")]
        public long? idUnidadeDeMedidaArea { get; set; }

        [Column("AREAPLANOSAFRA")]
        public decimal? areaPlanoSafra { get; set; }

        [Column("AREAPEDIDO")]
        public decimal? areaPedido { get; set; }

        [Column("DATAENTREGA")]
        public DateTime? dataEntrega { get; set; }

        /// <summary>
        /// Non-nullable, unlike dataEntrega and dataFinalizacao, so it always holds a DateTime. An
        /// object that was never filled carries DateTime.MinValue.
        /// </summary>
        [Column("DATACADASTRO")]
        public DateTime dataCadastro { get; set; }

        [Column("CODIGO")]
        public string codigo { get; set; }

        [Column("INTEGRADO")]
        public bool integrado { get; set; }

        [Column("FINALIZADO")]
        public bool finalizado { get; set; }

        /// <summary>
        /// An int, not a bool like the flags around it, so any integer the column holds passes
        /// through unchanged.
        /// </summary>
        [Column("VALIDARCOTA")]
        public int ValidarCota { get; set; }

        [Column("CANCELADO")]
        public bool cancelado { get; set; }

        [Column("ATENDIDO")]
        public bool atendido { get; set; }

        [Column("PARCIALMENTEATENDIDO")]
        public bool parcialmenteAtendido { get; set; }

        /// <summary>
        /// This is the only stored block flag. Nothing in this class derives it from, or sets it
        /// from, the bloqueadoPor properties below.
        /// </summary>
        [Column("BLOQUEADO")]
        public bool bloqueado { get; set; }

        /// <summary>
        /// This flag and the ten after it have no Column attribute, so sqlite-net binds each under
        /// its own property name. A query must return columns with exactly those names for them to
        /// be filled.
        /// </summary>
        public bool bloqueadoPorDesconto { get; set; }

        public bool bloqueadoPorDescontoSubGrupo { get; set; }

        public bool bloqueadoPorLimite { get; set; }

        public bool bloqueadoPorComissao { get; set; }
       
        public bool bloqueadoPorDescontoGeral { get; set; }

        public bool bloqueadoPorTroca { get; set; }

        public bool bloqueadoPorMargemSubGrupo { get; set; }

        public bool bloqueadoPorMargemTabelaDePreco { get; set; }

        public bool BloqueadoPorSegmentacao { get; set; }

        public bool BloqueadoPorSegmentacaoClasseProduto { get; set; }

        public bool bloqueadoPorTipoNegociacao { get; set; }

        [Column("APROVADO")]
        public bool aprovado { get; set; }

        [Column("NOMEPARCEIRO")]
        public string nomeParceiro { get; set; }

        /// <summary>
        /// A decimal, unlike the long and long? ids elsewhere in this class.
        /// </summary>
        [Column("IDPARCEIROSUPERIOR")]
        public decimal idParceiroSuperior { get; set; }

        [Column("STATUS")]
        public string status { get; set; }

        [Column("STATUSERP")]
        public string statusERP { get; set; }

        [Column("VALORTOTAL")]
        public decimal valorTotal { get; set; }

        [Column("EXIBIRVALORCOMMODITY")]
        public bool exibirValorCommodity { get; set; }

        [Column("TROCA")]
        public bool troca { get; set; }

        [Column("CAMPANHA")]
        public bool campanha { get; set; }

        [Column("DOLAR")]
        public bool dolar { get; set; }

        /// <summary>
        /// sqlite-net stores a byte[] as a BLOB; a NULL column reads back as null.
        /// </summary>
        [Column("ASSINATURA")]
        public byte[] assinatura { get; set; }

        [Column("DATAVENCIMENTOPEDIDO")]
        public DateTime? dataDeVencimentoPedido { get; set; }

        [Column("LOCALFATURAMENTO")]
        public string localFaturamento { get; set; }

        [Column("LOCALENTREGA")]
        public string localEntrega { get; set; }

        [Column("TIPONEGOCIACAO")]
        public string tipoNegociacao { get; set; }

        [Column("CONDICAODEPAGAMENTO")]
        public string condicaoDePagamento { get; set; }

        [Column("TABELADEPRECO")]
        public string tabelaDePreco { get; set; }

        [Column("SAFRA")]
        public string safra { get; set; }

        [Column("CULTURA")]
        public string cultura { get; set; }

        [Column("SIGLA")]
        public string sigla { get; set; }

        [Column("OBSERVACAO")]
        public string observacao { get; set; }
        
        [Column("DATAFINALIZACAO")]
        public DateTime? dataFinalizacao { get; set; }
        
        /// <summary>
        /// Ignore keeps sqlite-net from reading or writing this property. It stays null after a
        /// query, even when idAtendimento is filled, unless other code sets it.
        /// </summary>
        [Ignore]
        public Atendimento atendimento { get; set; }
    }
    #endregion
}
