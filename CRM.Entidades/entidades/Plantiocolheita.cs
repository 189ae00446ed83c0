using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PLANTIOCOLHEITA")]
    public class Plantiocolheita : SyncEntity
    {
        [Key] [Column("IDPLANTIOCOLHEITA")]
        public long idplantiocolheita { get; set; }
        [Column("AREA")]
        public decimal Area { get; set; }
        [Column("IDTALHAOFISICO")]
        public long? IDTalhaoFisico { get; set; }
        [NotMapped]
        public Safra SafraEntidade { get; set; }
        [Column("IDVARIEDADE")]
        public long? idvariedade { get; set; }
    }
}
