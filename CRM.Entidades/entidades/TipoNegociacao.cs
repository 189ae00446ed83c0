using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPONEGOCIACAO")]
    public class TipoNegociacao : SyncEntity
    {
        [Key] [Column("IDTIPONEGOCIACAO")]
        public long IDTipoNegociacao { get; set; }
    }
}
