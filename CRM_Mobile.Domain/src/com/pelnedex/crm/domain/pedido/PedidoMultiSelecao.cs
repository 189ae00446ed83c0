/*
 * Holds the shared settings of a multi-order session as a sqlite-net row. Fields prefixed with ped
 * carry order-header choices such as negotiation type, billing and delivery locations, billing
 * document, crop year, delivery partner, signature and sale type. Fields suffixed with _itens
 * carry item-level values such as branch, crop and delivery date. The two condition filters are in
 * memory only. Visit start and GPS data sit in properties without Column attributes, matched by
 * their own names.
 */
using SQLite;
using System;
using Newtonsoft.Json;

namespace com.pelnedex.crm.domain.pedido
{
    public class PedidoMultiSelecao
    {
        /// <summary>
        /// A new instance holds -1 here until assigned or loaded from IDPEDIDOMULTISELECAO.
        /// </summary>
        [Column("IDPEDIDOMULTISELECAO")]
        public long idPedidoMultiSelecao { get; set; } = -1;
        /// <summary>
        /// Term kinds the session is limited to: advance-payment terms (DIASDEANTECIPACAOMAX >= 0)
        /// or bonus terms (below 0); neither set lists every term.
        /// </summary>
        [Ignore]
        public bool? condicoesAntecipadas { get; set; }
        /// <summary>
        /// Also marked Ignore, so after a row is read back both filters are null again.
        /// </summary>
        [Ignore]
        public bool? condicoesBonificadas { get; set; }        
        /// <summary>
        /// Non-nullable, unlike idSafra_Itens, so an unset branch reads as 0.
        /// </summary>
        [Column("IDFILIALENTREGA_ITENS")]
        public long idFilialEntrega_itens { get; set; }
        [Column("DESCRICAOFILIALENTREGA_ITENS")]
        public String descricaoFilialEntrega_itens { get; set; }
        [Column("IDSAFRA_ITENS")]
        public long? idSafra_Itens { get; set; }
        [Column("DESCRICAOSAFRA_ITENS")]
        public String descricaoSafra_Itens { get; set; }
        [Column("PEDDESCRICAOSAFRA")]
        public String pedDescricaoSafra { get; set; }
        /// <summary>
        /// The ped header ids are plain long and default to 0, whereas Pedido's matching ids start
        /// at -1.
        /// </summary>
        [Column("PEDIDTIPONEGOCIACAO")]
        public long pedIdTipoNegociacao { get; set; }
        [Column("PEDIDLOCALFATURAMENTO")]
        public long pedIdLocalFaturamento { get; set; }
        [Column("PEDDESCRICAOLOCALFATURAMENTO")]
        public String pedDescricaoLocalFaturamento { get; set; }
        [Column("PEDIDLOCALENTREGA")]
        public long pedIdLocalEntrega { get; set; }
        [Column("PEDDESCRICAOLOCALENTREGA")]
        public String pedDescricaoLocalEntrega { get; set; }
        [Column("PEDIDTIPODOCUMENTOCOBRANCA")]
        public long pedIdTipoDocumentoCobranca { get; set; }
        [Column("PEDDESCRICAOTIPODOCUMENTOCOBRANCA")]
        public String pedDescricaoTipoDocumentoCobranca { get; set; }
        [Column("PEDOBSERVACAO")]
        public String pedObservacao { get; set; }
        [Column("PEDVENCIMENTONOFATURAMENTO")]
        public bool pedVencimentoNoFaturamento { get; set; }
        [Column("PEDDATAENTREGA")]
        public DateTime? pedDataEntrega { get; set; }
        /// <summary>
        /// Obsolete, like Pedido.descontoPontualidade, so each use warns at compile time while the
        /// column stays mapped.
        /// </summary>
        [Column("PEDDESCONTOPONTUALIDADE"), Obsolete]
        public decimal? pedDescontoPontualidade { get; set; }
        /// <summary>
        /// Property and column names differ: financiado_itens maps PEDFINANCIADO and troca_itens
        /// maps PEDTROCA.
        /// </summary>
        [Column("PEDFINANCIADO")]
        public bool financiado_itens { get; set; }
        [Column("PEDTROCA")]
        public bool troca_itens { get; set; }
        [Column("PEDASSINATURA")]
        public byte[] pedAssinatura { get; set; }
        [Column("PEDIDSAFRA")]
        public long? pedIdSafra { get; set; }
        [Column("PEDIDPARCEIROENTREGA")]
        public long? pedIdParceiroEntrega { get; set; }
        /// <summary>
        /// The delivery partner and the visit partner are kept as separate optional ids.
        /// </summary>
        [Column("PEDIDPARCEIROATENDIMENTO")]
        public long? pedIdParceiroAtendimento { get; set; }
        [Column("PEDNOMEPARCEIROENTREGA")]
        public String pedNomeParceiroEntrega { get; set; }
        [Column("PEDDESCRICAOTIPONEGOCIACAO")]
        public String pedDescricaoTipoNegociacao { get; set; }
        [Column("DATAENTREGA_ITENS")]
        public DateTime? dataEntrega_Itens { get; set; }
        [Column("IDATENDIMENTO")]
        public long? idAtendimento { get; set; }
        [Column("PEDENTREGARETIRADA")]
        public String pedEntregaRetirada { get; set; }
        [Column("DATACADASTRO")]
        public DateTime dataCadastro { get; set; }
        [Column("PEDREALIZADOFEIRA")]
        public decimal? pedRealizadoFeira { get; set; }
        [Column("IDSOCIO")]
        public long? idSocio { get; set; }
        [Column("NOMESOCIO")]
        public String nomeSocio { get; set; }
        /// <summary>
        /// idSocio, nomeSocio and idParceiroSocio are nullable or text, so a session without one
        /// keeps null in all three.
        /// </summary>
        [Column("IDPARCEIROSOCIO")]
        public long? idParceiroSocio { get; set; }
        [Column("IDCIDADEENTREGA")]
        public long? idCidadeEntrega { get; set; }
        [Column("DISTANCIAENTREGA")]
        public decimal? DistanciaEntrega { get; set; }
        [Column("PEDIDTIPODEVENDA")]
        public long pedIdTipoDeVenda { get; set; }
        [Column("PEDDESCRICAOTIPODEVENDA")]
        public String pedDescricaoTipoDeVenda { get; set; }
        /// <summary>
        /// Start date and start time are separate DateTime values without Column attributes.
        /// </summary>
        public DateTime dataInicio { get; set; }
        public DateTime horaInicio { get; set; }
        public bool processado { get; set; }
        public String latitudeAtendimento { get; set; }
        public String longitudeAtendimento { get; set; }
        public String altitudeAtendimento { get; set; }
        public String statusgpsAtendimento { get; set; }
    }
}
