using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SILO")]
    public class Silo : SyncEntity
    {
        [Key] [Column("IDSILO")]
        public long idsilo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("LOCAL")]
        public string Local { get; set; }
        [Column("SILO_LOCAL")]
        public string Silo_Local { get; set; }
        [Column("IDLOCAL")]
        public long idlocal { get; set; }
    }
}
