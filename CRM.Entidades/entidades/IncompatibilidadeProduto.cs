using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("INCOMPATIBILIDADEPRODUTO")]
    public class IncompatibilidadeProduto : SyncEntity
    {
        [Key] [Column("IDINCOMPATIBILIDADEPRODUTO")]
        public long IDIncompatibilidadeProduto { get; set; }
    }
}
