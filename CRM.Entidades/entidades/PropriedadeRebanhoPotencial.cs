using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PROPRIEDADEREBANHOPOTENCIAL")]
    public class PropriedadeRebanhoPotencial : SyncEntity
    {
        [Key] [Column("IDPROPRIEDADEREBANHOPOTENCIAL")]
        public long IDPropriedadeRebanhoPotencial { get; set; }
        [Column("IDPROPRIEDADE")]
        public long IDPropriedade { get; set; }
        [Column("IDREBANHOPOTENCIAL")]
        public long IDRebanhoPotencial { get; set; }
    }
}
