using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOBLOQUEIOETAPAMOTIVO")]
    public class CampoDemonstrativoBloqueioEtapaMotivo : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOBLOQUEIOETAPAMOTIVO")]
        public long IDCampoDemonstrativoBloqueioEtapaMotivo { get; set; }
    }
}
