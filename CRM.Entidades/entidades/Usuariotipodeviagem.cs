using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOTIPODEVIAGEM")]
    public class Usuariotipodeviagem : SyncEntity
    {
        [Key] [Column("IDUSUARIOTIPODEVIAGEM")]
        public long IDUsuariotipodeviagem { get; set; }
    }
}
