using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOBLOQUEIOETAPA")]
    public class PVPedidoBloqueioEtapa : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOBLOQUEIOETAPA")]
        public long IDPVPedidoBloqueioEtapa { get; set; }
        [Column("DATAHORA")]
        public DateTime DataHora { get; set; }
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
    }
}
