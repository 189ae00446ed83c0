using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SAZONALIDADEPRODUTO")]
    public class Sazonalidadeproduto : SyncEntity
    {
        [Key] [Column("IDSAZONALIDADEPRODUTO")]
        public long IDSazonalidadeproduto { get; set; }
    }
}
