using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOLOG")]
    public class CampoDemonstrativoLog : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOLOG")]
        public long IDCampoDemonstrativoLog { get; set; }
    }
}
