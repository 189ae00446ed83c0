using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDABLOQUEIOAPROVACAO")]
    public class PedidoVendaBloqueioAprovacao : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDABLOQUEIOAPROVACAO")]
        public long IDPedidoVendaBloqueioAprovacao { get; set; }
        [Column("DATAHORA")]
        public DateTime? DataHora { get; set; }
        [Column("DATAHORAALTERACAO")]
        public DateTime? DataHoraAlteracao { get; set; }
        [Column("DATAHORAALTERACAOCOMISSAO")]
        public DateTime? Datahoraalteracaocomissao { get; set; }
        [Column("IDETAPAPROCESSO")]
        public long? IDEtapaProcesso { get; set; }
        [Column("IDITEMPEDIDOVENDA")]
        public long? IDItemPedidoVenda { get; set; }
        [Column("IDMOTIVOAPROVACAOREPROVACAOPEDIDO")]
        public long? IDMotivoAprovacaoReprovacaoPedido { get; set; }
        [Column("IDPEDIDOVENDA")]
        public long? IDPedidoVenda { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("IDPEDIDOVENDABLOQUEIO")]
        public long? Idpedidovendabloqueio { get; set; }
        [Column("PARECER")]
        public string Parecer { get; set; }
        [Column("SEQ_APROV")]
        public string Seq_aprov { get; set; }
        [Column("SITUACAO")]
        public int? Situacao { get; set; }
        [Column("TOTALSEMDESCONTO")]
        public decimal? TotalSemDesconto { get; set; }
        [Column("VALORTOTAL")]
        public decimal? ValorTotal { get; set; }
    }
}
