using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOHISTORICOSITUACAO")]
    public class PVPedidoHistoricoSituacao : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOHISTORICOSITUACAO")]
        public long IDPVPedidoHistoricoSituacao { get; set; }
        [Column("DATAENTREGA")]
        public DateTime? DataEntrega { get; set; }
        [Column("DATAHORAMOVIMENTO")]
        public DateTime DataHoraMovimento { get; set; }
        [Column("ENVIAREMAIL")]
        public bool EnviarEmail { get; set; }
        [Column("IDPVPEDIDO")]
        public long IDPVPedido { get; set; }
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("SETOR")]
        public string Setor { get; set; }
        [Column("SITUACAO")]
        public int Situacao { get; set; }
        [Column("SITUACAOERP")]
        public int SituacaoERP { get; set; }
    }
}
