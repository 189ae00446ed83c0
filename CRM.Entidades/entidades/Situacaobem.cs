using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SITUACAOBEM")]
    public class Situacaobem : SyncEntity
    {
        [Key] [Column("IDSITUACAOBEM")]
        public long IDSituacaobem { get; set; }
    }
}
