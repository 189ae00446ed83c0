/*
 * Maps an attended-order row through sqlite-net Column attributes. It holds its own key, the
 * parent IDPEDIDOVENDA, delivery and registration dates, status flags and text, billing document
 * type, invoice number, place, payment and branch ids, a total, two notes, an ERP key, and troca
 * and dolar flags. Unlike PedidoVenda, every id and date here is non-nullable, so NULL cannot be
 * held as null.
 */
namespace com.pelnedex.crm.domain.pedidovenda
{
    using System;

    using SQLite;

    #region Propriedades

    public class PedidoVendaAtendido
    {
        [Column("IDPEDIDOVENDAATENDIDO")]
        public long idPedidoVendaAtendido { get; set; }

        [Column("IDPEDIDOVENDA")]
        public long idPedidoVenda { get; set; }

        [Column("DATAENTREGA")]
        public DateTime dataEntrega { get; set; }

        [Column("BLOQUEADO")]
        public bool bloqueado { get; set; }

        [Column("APROVADO")]
        public bool aprovado { get; set; }

        [Column("PARCIALMENTEATENDIDO")]
        public bool parcialmenteAtendido { get; set; }

        [Column("ATENDIDO")]
        public bool atendido { get; set; }

        [Column("CANCELADO")]
        public bool cancelado { get; set; }

        [Column("STATUS")]
        public string status { get; set; }

        [Column("IDTIPODOCUMENTOCOBRANCA")]
        public long idTipoDocumentoCobranca { get; set; }

        [Column("DATACADASTRO")]
        public DateTime dataCadastro { get; set; }

        [Column("NUMERONOTAFISCAL")]
        public string numeroNotaFiscal { get; set; }

        /// <summary>
        /// These ids are plain long, while PedidoVenda's columns of the same names are long?, so
        /// copying from PedidoVenda needs a null check first.
        /// </summary>
        [Column("IDLOCALFATURAMENTO")]
        public long idLocalFaturamento { get; set; }

        [Column("IDLOCALENTREGA")]
        public long idLocalEntrega { get; set; }

        [Column("IDCONDICAODEPAGAMENTO")]
        public long idCondicaoDePagamento { get; set; }

        [Column("IDFILIALENTREGA")]
        public long idFilialEntrega { get; set; }

        [Column("VALORTOTAL")]
        public decimal valorTotal { get; set; }

        [Column("OBSERVACAO")]
        public string observacao { get; set; }

        [Column("OBSERVACAOAPROVADOR")]
        public string observacaoAprovador { get; set; }

        [Column("VENCIMENTONOFATURAMENTO")]
        public bool vencimentoNoFaturamento { get; set; }

        [Column("FRETECIF")]
        public bool freteCIF { get; set; }

        [Column("CHAVEPEDIDOERP")]
        public string chavePedidoErp { get; set; }

        [Column("TROCA")]
        public bool troca { get; set; }

        [Column("DOLAR")]
        public bool dolar { get; set; }

    }
    #endregion
}
