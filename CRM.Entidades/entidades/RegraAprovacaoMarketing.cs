using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REGRAAPROVACAOMARKETING")]
    public class RegraAprovacaoMarketing : SyncEntity
    {
        [Key] [Column("IDREGRAAPROVACAOMARKETING")]
        public long IDRegraAprovacaoMarketing { get; set; }
    }
}
