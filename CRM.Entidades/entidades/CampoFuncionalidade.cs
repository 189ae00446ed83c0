using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPOFUNCIONALIDADE")]
    public class CampoFuncionalidade : SyncEntity
    {
        [Key] [Column("IDCAMPOFUNCIONALIDADE")]
        public long IDCampoFuncionalidade { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
