using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPODEORDEM")]
    public class TipoDeOrdem : SyncEntity
    {
        [Key] [Column("IDTIPODEORDEM")]
        public long IdTipoDeOrdem { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
