using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TALHAOFISICOCROQUIPONTO")]
    public class Talhaofisicocroquiponto : SyncEntity
    {
        [Key] [Column("IDTALHAOFISICOCROQUIPONTO")]
        public long IDTalhaofisicocroquiponto { get; set; }
    }
}
