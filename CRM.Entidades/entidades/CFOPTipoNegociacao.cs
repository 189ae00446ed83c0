using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CFOPTIPONEGOCIACAO")]
    public class CFOPTipoNegociacao : SyncEntity
    {
        [Key] [Column("IDCFOPTIPONEGOCIACAO")]
        public long IDCFOPTipoNegociacao { get; set; }
    }
}
