using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOITEMENTREGADETALHADAHISTORICO")]
    public class PVPedidoItemEntregaDetalhadaHistorico : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOITEMENTREGADETALHADAHISTORICO")]
        public long IDPVPedidoItemEntregaDetalhadaHistorico { get; set; }
    }
}
