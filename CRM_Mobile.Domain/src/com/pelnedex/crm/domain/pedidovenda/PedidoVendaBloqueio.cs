/*
 * Maps a block record tied to one PedidoVenda and, optionally, to an item, product class, price
 * table, negotiation type or annual-potential row. It also holds a type string, a timestamp, a
 * decimal Liberado value and two optional limit figures.
 */
namespace com.pelnedex.crm.domain.pedidovenda
{
    using System;

    using SQLite;

    public class PedidoVendaBloqueio
    {
        /// <summary>
        /// This is the key sqlite-net uses for Update and Delete. It starts at -1, and
        /// PedidoVendaBloqueioAprovacao.IDPedidoVendaBloqueio refers to this column name.
        /// </summary>
        [PrimaryKey]
        [Column("IDPEDIDOVENDABLOQUEIO")]
        public long Idpedidovendabloqueio { get; set; } = -1;

        [Column("IDPEDIDOVENDA")]
        public long Idpedidovenda { get; set; }

        [Column("IDITEMPEDIDOVENDA")]
        public long? Iditempedidovenda { get; set; }

        [Column("IDCLASSEDEPRODUTO")]
        public long? Idclassedeproduto { get; set; }
        
        [Column("IDTABELADEPRECO")]
        public long? IDTabelaDePreco { get; set; }

        [Column("TIPOBLOQUEIO")]
        public string Tipobloqueio { get; set; }

        [Column("DATAHORABLOQUEIO")]
        public DateTime Datahorabloqueio { get; set; }

        [Column("LIBERADO")]
        public decimal Liberado { get; set; }

        [Column("VALORLIMITEDIFERENCA")]
        public decimal? Valorlimitediferenca { get; set; }

       [Column("VALORLIMITEDISPONIVEL")]
        public decimal? Valorlimitedisponivel { get; set; }

        /// <summary>
        /// The lowercase column name still matches, because SQLite compares identifiers without
        /// regard to case.
        /// </summary>
        [Column("idtiponegociacao")]
        public long? IDTipoNegociacao { get; set; }

        [Column("IDPOTENCIALFATURAMENTOANUAL")]
        public long? IDPotencialFaturamentoAnual { get; set; }
    }
}
