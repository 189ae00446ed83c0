using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("MAPAAPLICACAO")]
    public class MapaAplicacao : SyncEntity
    {
        [Key] [Column("IDMAPAAPLICACAO")]
        public long IDMapaAplicacao { get; set; }
    }
}
