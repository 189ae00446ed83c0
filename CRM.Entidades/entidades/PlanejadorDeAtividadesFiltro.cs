using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PLANEJADORDEATIVIDADESFILTRO")]
    public class PlanejadorDeAtividadesFiltro : SyncEntity
    {
        [Key] [Column("IDPLANEJADORDEATIVIDADESFILTRO")]
        public long IDPlanejadorDeAtividadesFiltro { get; set; }
    }
}
