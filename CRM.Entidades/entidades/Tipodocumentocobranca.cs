using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPODOCUMENTOCOBRANCA")]
    public class Tipodocumentocobranca : SyncEntity
    {
        [Key] [Column("IDTIPODOCUMENTOCOBRANCA")]
        public long idtipodocumentocobranca { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
