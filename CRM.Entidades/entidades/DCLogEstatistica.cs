using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("DCLOGESTATISTICA")]
    public class DCLogEstatistica : SyncEntity
    {
        [Key] [Column("IDDCLOGESTATISTICA")]
        public long iddclogestatistica { get; set; }
        [Column("DATAHORAFIM")]
        public DateTime DataHoraFim { get; set; }
        [Column("DATAHORAINICIO")]
        public DateTime DataHoraInicio { get; set; }
        [Column("TIPOESTATISTICA")]
        public string tipoestatistica { get; set; }
    }
}
