using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOREFERENCIADO")]
    public class PVPedidoReferenciado : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOREFERENCIADO")]
        public long IDPVPedidoReferenciado { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
