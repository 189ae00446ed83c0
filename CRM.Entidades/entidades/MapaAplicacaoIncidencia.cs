using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("MAPAAPLICACAOINCIDENCIA")]
    public class MapaAplicacaoIncidencia : SyncEntity
    {
        [Key] [Column("IDMAPAAPLICACAOINCIDENCIA")]
        public long IDMapaAplicacaoIncidencia { get; set; }
    }
}
