using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PROPRIEDADEROTA")]
    public class Propriedaderota : SyncEntity
    {
        [Key] [Column("IDPROPRIEDADEROTA")]
        public long IDPropriedaderota { get; set; }
    }
}
