using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPOPARCEIRO")]
    public class Tipoparceiro : SyncEntity
    {
        [Key] [Column("IDTIPOPARCEIRO")]
        public long IDTipoparceiro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
