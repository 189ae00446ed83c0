using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ORIGEMDACOMPRA")]
    public class OrigemDaCompra : SyncEntity
    {
        [Key] [Column("IDORIGEMDACOMPRA")]
        public long IdOrigemDaCompra { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
