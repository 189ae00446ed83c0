using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAMARKETING")]
    public class CampanhaMarketing : SyncEntity
    {
        [Key] [Column("IDCAMPANHAMARKETING")]
        public long IDCampanhaMarketing { get; set; }
    }
}
