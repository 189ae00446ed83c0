using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CROQUIAREAPONTO")]
    public class Croquiareaponto : SyncEntity
    {
        [Key] [Column("IDCROQUIAREAPONTO")]
        public long IDCroquiareaponto { get; set; }
        [Column("IDCROQUIAREA")]
        public long idcroquiarea { get; set; }
    }
}
