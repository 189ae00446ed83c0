using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REGIAOLOCAL")]
    public class Regiaolocal : SyncEntity
    {
        [Key] [Column("IDREGIAOLOCAL")]
        public long idregiaolocal { get; set; }
    }
}
