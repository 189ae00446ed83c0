using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOITEMHISTORICOSITUACAO")]
    public class PVPedidoItemHistoricoSituacao : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOITEMHISTORICOSITUACAO")]
        public long IDPVPedidoItemHistoricoSituacao { get; set; }
        [Column("DATAHORAMOVIMENTO")]
        public DateTime DataHoraMovimento { get; set; }
        [Column("IDPVPEDIDOITEM")]
        public long IDPVPedidoItem { get; set; }
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
        [Column("SITUACAO")]
        public int Situacao { get; set; }
        [Column("SITUACAOERP")]
        public int SituacaoERP { get; set; }
    }
}
