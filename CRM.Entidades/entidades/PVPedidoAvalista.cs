using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOAVALISTA")]
    public class PVPedidoAvalista : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOAVALISTA")]
        public long IDPVPedidoAvalista { get; set; }
        [NotMapped]
        public Avalista AvalistaEntidade { get; set; }
        [Column("IDPVPEDIDO")]
        public long IDPVPedido { get; set; }
        [NotMapped]
        public ParceiroAvalista ParceiroAvalistaEntidade { get; set; }
    }
}
