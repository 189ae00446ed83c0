using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REGRAETAPA")]
    public class RegraEtapa : SyncEntity
    {
        [Key] [Column("IDREGRAETAPA")]
        public long IDRegraEtapa { get; set; }
    }
}
