using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PRAGMATABLEINFO")]
    public class PragmaTableInfo : SyncEntity
    {
        [Key] [Column("IDPRAGMATABLEINFO")]
        public long IDPragmaTableInfo { get; set; }
        [Column("NAME")]
        public string name { get; set; }
        [Column("PK")]
        public int pk { get; set; }
    }
}
