using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REGIAOFILIAL")]
    public class RegiaoFilial : SyncEntity
    {
        [Key] [Column("IDREGIAOFILIAL")]
        public long IDRegiaoFilial { get; set; }
    }
}
