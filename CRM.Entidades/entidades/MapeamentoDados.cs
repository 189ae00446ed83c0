using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("MAPEAMENTODADOS")]
    public class MapeamentoDados : SyncEntity
    {
        [Key] [Column("IDMAPEAMENTODADOS")]
        public long IDMapeamentoDados { get; set; }
        [Column("CODIGO")]
        public long Codigo { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
