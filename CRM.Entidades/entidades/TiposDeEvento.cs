using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPOSDEEVENTO")]
    public class TiposDeEvento : SyncEntity
    {
        [Key] [Column("IDTIPOSDEEVENTO")]
        public long IDTiposDeEvento { get; set; }
        [Column("CODIGO")]
        public int Codigo { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
