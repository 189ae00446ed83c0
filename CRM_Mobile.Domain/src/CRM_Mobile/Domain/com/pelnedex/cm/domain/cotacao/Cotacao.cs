/*
 * Maps one row to sqlite-net columns keyed by IDCOTACAO, with every persisted value given an
 * explicit Column name; the class has no behaviour of its own.
 */
using System;
using SQLite;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.cotacao
{
    public class Cotacao
    {
        /// <summary>
        /// A new instance holds -1 here until a key is assigned, instead of the 0 a long would
        /// otherwise start at.
        /// </summary>
        [PrimaryKey, Column("IDCOTACAO")]
        public long Idcotacao { get; set; } = -1;

        [Column("STATUS")]
        public decimal Status { get; set; }

        /// <summary>
        /// StatusAnterior is nullable while Status is not, so an unset previous status reads as
        /// null whereas an unset Status reads as 0.
        /// </summary>
        [Column("STATUSANTERIOR")]
        public decimal? StatusAnterior { get; set; }

        [Column("IDATENDIMENTO")]
        public long Idatendimento { get; set; }

        /// <summary>
        /// Idlocalfaturamento, Idfilialdistribuicao, Idsafra, Idembalagem, Idfilialaprovacao and
        /// Idtipodeatendimento are nullable and stay null when not set; non-nullable ids such as
        /// Idtiponegociacao and Idcondicaodepagamento hold 0 instead.
        /// </summary>
        [Column("IDLOCALFATURAMENTO")]
        public long? Idlocalfaturamento { get; set; }

        [Column("IDTIPONEGOCIACAO")]
        public long Idtiponegociacao { get; set; }

        [Column("IDFILIALDISTRIBUICAO")]
        public long? Idfilialdistribuicao { get; set; }

        [Column("IDCONDICAODEPAGAMENTO")]
        public long Idcondicaodepagamento { get; set; }

        [Column("IDSAFRA")]
        public long? Idsafra { get; set; }

        [Column("IDEMBALAGEM")]
        public long? Idembalagem { get; set; }

        [Column("IDFILIALAPROVACAO")]
        public long? Idfilialaprovacao { get; set; }

        /// <summary>
        /// Dataentrega and both validity dates are non-nullable, so an unset value is
        /// DateTime.MinValue, not null; only DataCadastro can be null.
        /// </summary>
        [Column("DATAENTREGA")]
        public DateTime Dataentrega { get; set; }

        [Column("TIPOFRETE")]
        public string Tipofrete { get; set; }

        [Column("DATAVALIDADECOTACAO")]
        public DateTime Datavalidadecotacao { get; set; }

        [Column("DATAVALIDADEPEDIDO")]
        public DateTime Datavalidadepedido { get; set; }

        [Column("MOEDA")]
        public string Moeda { get; set; }

        [Column("AGRICOLA")]
        public bool Agricola { get; set; }

        [Column("OBSERVACAO")]
        public string Observacao { get; set; }

        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }

        [Column("IDTIPODEATENDIMENTO")]
        public long? Idtipodeatendimento { get; set; }

        [Column("IDPARCEIRO")]
        public long Idparceiro { get; set; }

        [Column("PARCEIRO")]
        public string Parceiro { get; set; }

        /// <summary>
        /// QtdeItens and TotalCotacao are stored values; nothing in this class derives them from
        /// item rows.
        /// </summary>
        [Column("QTDEITENS")]
        public int QtdeItens { get; set; }

        [Column("TOTALCOTACAO")]
        public decimal TotalCotacao { get; set; }

        [Column("FINALIZADO")]
        public bool Finalizado { get; set; }
    }
}
