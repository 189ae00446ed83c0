using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("MOTIVOCOMPRAOBJECAO")]
    public class MotivoCompraObjecao : SyncEntity
    {
        [Key] [Column("IDMOTIVOCOMPRAOBJECAO")]
        public long IDMotivoCompraObjecao { get; set; }
        [Column("CODIGO")]
        public decimal Codigo { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
