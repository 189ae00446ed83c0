using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOITEMHISTORICOSITUACAO")]
    public class PVPedidoItemHistoricoSituacao : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOITEMHISTORICOSITUACAO")]
        public long IDPVPedidoItemHistoricoSituacao { get; set; }
        [NotMapped]
        public DateTime DataHoraMovimento { get; set; }
        [NotMapped]
        public long IDPVPedidoItem { get; set; }
        [NotMapped]
        public long IDUsuario { get; set; }
        [NotMapped]
        public int Situacao { get; set; }
        [Column("SITUACAOERP")]
        public int SituacaoERP { get; set; }
    }
}
