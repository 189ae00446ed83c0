using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FINALIDADE")]
    public class Finalidade : SyncEntity
    {
        [Key] [Column("IDFINALIDADE")]
        public long IDFinalidade { get; set; }
        [Column("CODIGO")]
        public long Codigo { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
