/*
 * Maps one approval row for a PedidoVendaBloqueio: process step id, Situacao text, and optional
 * user, timestamp, reason id and Parecer text.
 */
namespace com.pelnedex.crm.domain.pedidovenda
{
    using System;

    using SQLite;

    public class PedidoVendaBloqueioAprovacao
    {
        /// <summary>
        /// The primary key sqlite-net uses to locate the row on Update and Delete. It starts at -1
        /// until a query or other code sets it.
        /// </summary>
        [PrimaryKey]
        [Column("IDPEDIDOVENDABLOQUEIOAPROVACAO")]
        public long IDPedidoVendaBloqueioAprovacao { get; set; } = -1;

        [Column("IDPEDIDOVENDABLOQUEIO")]
        public long IDPedidoVendaBloqueio { get; set; }

        [Column("IDETAPAPROCESSO")]
        public long IDEtapaProcesso { get; set; }

        [Column("SITUACAO")]
        public string Situacao { get; set; }

        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }

        [Column("DATAHORA")]
        public DateTime? DataHora { get; set; }

        [Column("IDMOTIVOAPROVACAOREPROVACAOPEDIDO")]
        public long? IDMotivoAprovacaoReprovacaoPedido { get; set; }
        [Column("PARECER")]
        public string Parecer { get; set; }



    }
}
