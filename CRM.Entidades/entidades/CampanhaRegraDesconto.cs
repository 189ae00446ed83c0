using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAREGRADESCONTO")]
    public class CampanhaRegraDesconto : SyncEntity
    {
        [Key] [Column("IDCAMPANHAREGRADESCONTO")]
        public long IDCampanhaRegraDesconto { get; set; }
    }
}
