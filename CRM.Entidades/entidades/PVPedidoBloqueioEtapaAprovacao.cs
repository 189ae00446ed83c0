using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOBLOQUEIOETAPAAPROVACAO")]
    public class PVPedidoBloqueioEtapaAprovacao : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOBLOQUEIOETAPAAPROVACAO")]
        public long IDPVPedidoBloqueioEtapaAprovacao { get; set; }
    }
}
