using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOBLOQUEIOETAPAMOTIVO")]
    public class PVPedidoBloqueioEtapaMotivo : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOBLOQUEIOETAPAMOTIVO")]
        public long IDPVPedidoBloqueioEtapaMotivo { get; set; }
    }
}
