using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("DOCUMENTODERELACIONAMENTO")]
    public class DocumentoDeRelacionamento : SyncEntity
    {
        [Key] [Column("IDDOCUMENTODERELACIONAMENTO")]
        public long IDDocumentoDeRelacionamento { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("TEXTO")]
        public string Texto { get; set; }
    }
}
