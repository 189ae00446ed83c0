using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("GRUPOPARCEIRO")]
    public class Grupoparceiro : SyncEntity
    {
        [Key] [Column("IDGRUPOPARCEIRO")]
        public long IDGrupoparceiro { get; set; }
    }
}
