using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPOMAPEAMENTODADOSFINALIDADEBASELEGAL")]
    public class CampoMapeamentoDadosFinalidadeBaseLegal : SyncEntity
    {
        [Key] [Column("IDCAMPOMAPEAMENTODADOSFINALIDADEBASELEGAL")]
        public long IDCampoMapeamentoDadosFinalidadeBaseLegal { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
