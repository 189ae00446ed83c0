using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("DCANALISALOG")]
    public class DCAnalisaLog : SyncEntity
    {
        [Key] [Column("IDDCANALISALOG")]
        public long Iddcanalisalog { get; set; }
        [Column("TABLENAME")]
        public string TableName { get; set; }
    }
}
