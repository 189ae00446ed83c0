using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOSERVICOATENDIMENTO")]
    public class PVPedidoServicoAtendimento : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOSERVICOATENDIMENTO")]
        public long IDPVPedidoServicoAtendimento { get; set; }
    }
}
