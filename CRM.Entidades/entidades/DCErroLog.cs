using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("DCERROLOG")]
    public class DCErroLog : SyncEntity
    {
        [Key] [Column("IDDCERROLOG")]
        public long IDDCErroLog { get; set; }
        [Column("DADO")]
        public string Dado { get; set; }
        [Column("ERRO")]
        public string Erro { get; set; }
        [Column("SYNCID")]
        public string SyncID { get; set; }
    }
}
