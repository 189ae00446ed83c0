using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPOMAPEAMENTODADOS")]
    public class CampoMapeamentoDados : SyncEntity
    {
        [Key] [Column("IDCAMPOMAPEAMENTODADOS")]
        public long IDCampoMapeamentoDados { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
